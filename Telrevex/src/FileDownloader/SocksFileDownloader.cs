using System;
using System.IO;
using System.Collections;
using System.Security.Policy;
using SocksSSLConnector;
using Telrevex.Log;
using Telrevex.XmlPackageProcessor;
using Telrevex.ConnectionSettings;

namespace Telrevex.FileDownloader
{
	/// <summary>
	/// This file downloader implementation can transport the data packet through Socks Proxy and SSL.
	/// </summary>
	public class SocksFileDownloader : DownloadReporter, IFileDownloader
	{
		private const string METHOD = null;
		private SocksConnector socksConnector;

		private int blockSize = 4096;
		private int responseStatus;

		private bool allowAutoRedirect = true;
		private int maxRedirects = 6;
		private bool writeErrorStream = true;

		private long totalBytes;

		private int timeOut = 300000;

		private ILogger logger;

		private ConnectionSettingsBean	 connectionBean;
		private FileToDownloadBean fileBean;

		private string request;
		private string method;

		private static string[] certificates;

		private Hashtable requestHeaders;
		private Hashtable webResponse;

		public SocksFileDownloader()
		{
			socksConnector = new SocksConnector();
		}

		/// <summary>
		/// Gets the proxy name
		/// </summary>
		private string ProxyName
		{
			get
			{
				return string.Format("socks={0}:{1}", connectionBean.HostAddress, connectionBean.HostPort);
			}
		}

		/// <summary>
		/// Get the server name of the file 
		/// </summary>
		private string ServerName
		{
			get
			{
				return new Uri(fileBean.ServerPath).Host;
			}
		}

		/// <summary>
		/// Get the object name of the file
		/// </summary>
		private string ObjectName
		{
			get
			{
				return new Uri(fileBean.ServerPath).AbsolutePath;
			}
		}

		public long AddRange
		{
			set
			{
				socksConnector.AddRange((uint) value);
			}
		}

		public int TimeOut
		{
			get
			{
				return timeOut;
			}
			set
			{
				timeOut = value;
			}
		}

		public void AddHeader(string header, string val)
		{
			if (requestHeaders == null)
			{
				requestHeaders = new Hashtable();
			}
			requestHeaders.Add(header, val);
		}

		/// <summary>
		/// Get header key from webresponse hashtable
		/// the response header is returned from the server.
		/// </summary>
		/// <param name="headerKey"></param>
		/// <returns></returns>
		public string GetHeader(string headerKey)
		{
			if (webResponse != null)
			{
				return (string) webResponse[headerKey];
			}
			return null;
		}

		public void StartDownload()
		{
			logger.Information("Starting the download process");

			try
			{
				if (fileBean == null || fileBean.ServerPath == null)
				{
					Logger.Warning("The FileToDownloadBean instance is null or does not contains a Server Path");
					throw new NullReferenceException(string.Format("No server path specified for: {0}", fileBean.LocalPath));
				}
				if (fileBean.LocalPath == null)
				{
					Logger.Warning("No directory set in the target(local) system.");
					throw new NullReferenceException("No local path specified for: " + fileBean.ServerPath);
				}

				//Get total bytes of the file
				totalBytes = fileBean.Size;

				//Set the AllowAutoRedirect() property
				socksConnector.AllowAutoRedirect(allowAutoRedirect);
				
				if (fileBean.LocalPath.Length > 0)
				{
					string dir = Path.GetDirectoryName(fileBean.LocalPath);
					//Chekeck the directory existance
					if (dir != null && dir.Length > 0 && !(Directory.Exists(dir)))
					{
						try
						{
							Directory.CreateDirectory(dir);
						}
						catch (Exception ex)
						{
							logger.Error("The directory "+ dir +" specified in the local path "+ fileBean.LocalPath +" could not be created", ex);
						}
					}
				}

				//pass the local path to the sockConnector
				socksConnector.LocalPath(fileBean.LocalPath.Replace("\\", "/"));
				logger.Information(string.Format("Local path = {0}", fileBean.LocalPath));
				
				//Set the type of request
				if (method != null)
				{
					socksConnector.Method(method);
				}

				//Pass the ServerPath to the SocksConnector
				socksConnector.url = fileBean.ServerPath;
				logger.Information("File to download = " + fileBean.ServerPath);
				
				//Set the proxy name
				socksConnector.ProxyName(ProxyName);
				logger.Information("Proxy name = " + ProxyName);

				//Set the Server name
				socksConnector.ServerName(ServerName);

				//set the object to receive
				socksConnector.ObjectName(ObjectName);

				//Set the bytes per reading
				socksConnector.BlockSize(blockSize);

				//Pass the certificates
				socksConnector.Certificates(certificates);

				//Pass the request headers
				socksConnector.Request(request);
				logger.Information("Requested headers = " + request);

				//Establish the connection
				socksConnector.SocksWebConnect();

				//Set the headers
				SetRequestHeaders();

				//Send the request
				if (socksConnector.SocksWebRequest())
				{
					logger.Information(string.Format("Subject info {0}", socksConnector.SubjectInfo));

					//Validate the certificates against a certificate store existing in the machine
					//Gets the Subject info which contains the certificate issued to the remote server, for validation
					//The CertificateValidation method will validates the certs
					if (!CertificateValidation(socksConnector.SubjectInfo))
					{
						//If the certificate fails to validate, throws an exception
						//What means that the file couldn't be put in the server
						//Or there is not a proper certificate to validate
						logger.Warning("Invalidate Certificates recieved from the server");
						socksConnector.CloseInternetHandles();
						throw new CertificateValidationException("Invalidate Certificates recieved from the server");
					}

					//This option is used by the dynamically uploaded software to determine if there's an update available
					if (!writeErrorStream)
					{
						//Get the response status
						try
						{
							//Sometimes the responseStatus is an Alphanumeric value
							responseStatus = Int32.Parse(socksConnector.ResponseStatus());
						}
						catch (Exception)
						{
							//ignore the unsuccessfull attempt to parse an alphanumeric into integer
						}

						//If there's not update available, finish here to save some bandwidth
						if (responseStatus < 200 || responseStatus >= 400)
						{
							socksConnector.CloseInternetHandles();
							logger.Warning(string.Format("WebResonse error. Response status: {0}" , responseStatus));
							return;
						}
					}
				}

				Download();
			}
			catch (Exception e)
			{
				logger.Warning("An Error ocurred while downoading the file " + ObjectName +
					" Error message = " + socksConnector.GetError()
					+ " error code = " + socksConnector.GetErorCode());
				throw e;
			}
		}

		public void CancelDownload()
		{
			try
			{
				if ((socksConnector != null))
				{
					logger.Information("Canceling the download " + ObjectName);
					socksConnector.Cancel();
				}

			}
			catch (Exception e)
			{
				logger.Error(e.Message, e);
			}

		}

		public int ResponseStatus
		{
			get
			{
				return responseStatus;
			}
			set
			{
				responseStatus = value;
			}
		}

		public bool AllowRedirect
		{
			set 
			{
				allowAutoRedirect = (bool) value;
			}
		}

		public ConnectionSettingsBean connectionSettingsBean
		{
			set
			{
				connectionBean = value; 
			}
		}

		public FileToDownloadBean fileToDownloadBean
		{
			set
			{
				fileBean = value;
			}

		}

		public string Request
		{
			set
			{
				request = value;
			}
		}

		public string Method
		{
			set
			{
				method = value;
			}
		}

		public long TotalBytes
		{
			get
			{
				return totalBytes;
			}
			set
			{
				totalBytes = value;
			}
		}

		public long DownloadedBytes
		{
			get
			{
				try
				{
					if ((socksConnector != null))
					{
						return socksConnector.Progress();
					}
				}
				catch (Exception e)
				{
					logger.Error(e.Message, e);
				}
				return 0;
			}
		}

		public string[] Certificates
		{
			set
			{
				certificates = value;
			}
		}

		public int MaxRedirects
		{
			set
			{
				maxRedirects = (int) value;
			}
		}

		public int BlockSize
		{
			set 
			{
				this.blockSize = value;
			}
		}

		public ILogger Logger
		{
			get
			{
				return logger;
			}
			set
			{
				logger = value;
			}
		}

		public bool WriteResponseErrorStream
		{
			set
			{
				writeErrorStream = value;
			}
		}

		private bool CertificateValidation(string certificate)
		{
			try
			{
				foreach (string cert in certificates)
				{
					if(Telrevex.Util.CertificateValidator.SubjectMatches(certificate, cert))
					{
						return true;
					}
				}
			}
			catch
			{
				Console.WriteLine("Exception in the CertificateValidator class");
			}
			return false;
		}

		/// <summary>
		/// This method downloads the file and reads the response headers
		/// </summary>
		private void Download()
		{
			try
			{
				logger.Information("Download started");
				socksConnector.SocksWebResponse();
				SetResponseHeaders();
			}
			catch (Exception e)
			{
				logger.Error(e.Message, e);
				// Rethrown, so that StartDownload fails and the file is not taken as downloaded.
				throw e;
			}
		}

		/// <summary>
		/// This method passes the request headers to the connector
		/// </summary>
		private void SetRequestHeaders()
		{
			string header = "";
			try
			{
				if (requestHeaders != null)
				{
					//Travel the key and and format the header
					foreach (DictionaryEntry header_value in requestHeaders)
					{
						//Format the dictionaryEntry in this way : Header + ": " + Value + : "\r\n"
						header = header_value.Key + ": " + header_value.Value + "\r\n";
						//Send the formated header
						socksConnector.AddRequestHeaders(header);
					}
				}
			}
			catch (Exception e)
			{
				logger.Error("Error ocurred formating the header for the WebRequest", e);
			}
		}

		private void SetResponseHeaders()
		{
			try
			{
				webResponse = new Hashtable();
				//Get the response headers
				string respHeaders = socksConnector.responseHeaders;

				//Set the Content-Length into the webResponse class
				webResponse.Add("Content-Length", socksConnector.ContentLength);

				//Split the response headers until get every single header
				char[] delimiter = new char[1] {(char) '\n'};
				string[] aux_headers = respHeaders.Split(delimiter);

				//Split the headers server response and put them
				//into the hashtable
				foreach (string header in aux_headers)
				{

					int index = header.IndexOf(":");

					if (index > 0)
					{
						webResponse[header.Substring(0, index).Trim()] = header.Substring(index+1).Trim();
					}
				}
			}
			catch (Exception e)
			{
				Console.WriteLine(e.Message);
				logger.Error("An error ocurred quering server for headers", e);
			}
		}

		/// <summary>
		/// This method set the certificate file used for validate
		/// the server issued certificate
		/// </summary>
		private void SetCertificates()
		{
			try
			{
				if(!Telrevex.Util.CertificateValidator.Equals(certificates))
				{
					Logger.Information("Setting certificates...");
				}
			}
			catch (Exception e)
			{
				Logger.Error("An error ocurred while setting the digital certificates for this download", e);
			}
		}

		public void SetDownloadDelegate(downloadingDelegate downDelegate)
		{
			this.downDelegate=downDelegate;
		}

	}
}
