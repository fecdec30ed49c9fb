using System;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using Telrevex.ConnectionSettings;
using Telrevex.Util;
using Telrevex.Log;
using System.Windows.Forms;

namespace Telrevex.FileDownloader
{
	/// <summary>
	/// Raised for certificate validation failures. It only forwards the standard constructors to
	/// Exception.
	/// </summary>
	public class CertificateValidationException:Exception
	{

		// default constructor
		public CertificateValidationException()
		{}

		// constructor that needs a message
		// <param name="msg"> the message of the exceptions </param>
		public CertificateValidationException( string msg) : base( msg )
		{}

		// constructor
		// <param name="msg"> explain the exceptions </param>
		// <param name="inner"> ex. related</param>
		public CertificateValidationException( string msg, Exception inner) : base( msg , inner )
		{}
	}
}
