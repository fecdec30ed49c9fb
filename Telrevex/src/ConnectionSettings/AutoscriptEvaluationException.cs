using System;

namespace Telrevex.ConnectionSettings
{
	/// <summary>
	/// This class defines a checked exception to be thrown whenever can not be evaluated the auto-proxy-script 
	/// Summary description for AutoscriptEvaluationException.
	/// </summary>
	public class AutoScriptEvaluationException: System.ApplicationException
	{
		/// <summary>
		/// Thrown when the auto proxy script cannot be evaluated. Derives from
		/// ApplicationException, unlike the other exceptions here.
		/// </summary>
		public AutoScriptEvaluationException()
		{
		}

		public AutoScriptEvaluationException(String str): base(str)
		{
			
		}

		/// <summary>
		/// Keeps the evaluation failure as InnerException.
		/// </summary>
		public AutoScriptEvaluationException(String str, Exception exc): base(str, exc)
		{
			
		}
	}
}
