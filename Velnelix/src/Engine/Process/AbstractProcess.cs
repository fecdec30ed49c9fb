/*
 * Defines the base shape of a process step. It holds the session and logger its owner sets, and
 * leaves progress, the names and the PreProcess, Start, PostProcess and Cancel steps to
 * subclasses; Task runs those three steps in that order.
 */
using Telrevex.Log;
using Velnelix.Beans;
using Velnelix.Engine.Event;
using Velnelix.Engine.Process;
using Velnelix.Log;



namespace Velnelix.Engine.Process
{
	/// <summary>
	/// This class represents a Process. It defines its ADT and operations.
	/// </summary>
	public abstract class AbstractProcess : IProcess
	{

		#region -> .. Private Atributes .. <-

		private Session processSession;

		private ILogger ILogger;

		#endregion

		#region -> .. Constructor .. <-

		public AbstractProcess()
		{
		}

		#endregion

		#region -> .. Public Atributes .. <-

		public abstract IEvent progress {get;}
		public abstract string processName {get;}
		public abstract string GroupProcessName {get;}
		public ILogger Logger { get => ILogger; set => ILogger = value; }

        /// <summary>
        /// Task assigns this before PreProcess, and every step of a task gets the same session
        /// object.
        /// </summary>
        public Session session { get => processSession; set => processSession = value; }

        #endregion

        #region -> .. Public Methods .. <-
		public abstract void PreProcess();
		public abstract void PostProcess();
		public abstract void Start();

		public abstract void Cancel();

		#endregion

	}

}
