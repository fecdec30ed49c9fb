/*
 * Exception whose settable Url carries a resource's new location; no constructor takes the URL, so
 * callers set it afterwards.
 */
using System;

namespace Telrevex.Helpcenter.Quest
{	
	public class MovedPermanentlyException : Exception
	{
		private string url; // the new url to resource

		public MovedPermanentlyException()
		{
		}

		public MovedPermanentlyException( string message ) : this( message, null )
		{
		}

		public MovedPermanentlyException( string message, Exception cause ) : base( message, cause )
		{
			
		}

		public string Url{
			get{return url;}
			set{url=value;}
		}

	}
}
