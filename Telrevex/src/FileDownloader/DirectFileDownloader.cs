using System;
using System.Net;
using System.Collections;
using System.Web;
using System.IO;

using Telrevex.Log;
using Telrevex.ConnectionSettings;
using Telrevex.Util;

namespace Telrevex.FileDownloader
{
	/// <summary>Implementation of the IFileDownloader for direct or proxied HTTP(S) connections and local files</summary>
	public class DirectFileDownloader : DownloadReporter, IFileDownloader
	{
		private const string HEAD_METHOD = "HEAD";
		private const string ACCEPT = "Accept";
		private const string CONTENT_TYPE = "Content-Type";
		private const string CONTENT_LENGTH = "Content-Length";
		private const string USER_AGENT = "User-Agent";

		/// <summary>Logger for the current download</summary>
		private ILogger logger;

		/// <summary>To give a log output if for use cases where there is not a logger instance</summary>
		private bool writeErrorStream = true;

		/// <summary>The status set by the current request</summary>
		private int responseStatus = 0;
		
		/// <summary>The buffer to read the response stream</summary>
		private int blockSize = 4096;
		
		/// <summary>Flag for redirecting</summary>
		private bool allowAutoRedirect = true;
		
		/// <summary>Cancel flag</summary>
		private bool cancel = false;

		/// <summary>Maximum number of redirects when allowAutoRedirect is set.</summary>
		private int maxRedirects = 6;

		/// <summary>The max wait to connect for the current file</summary>
		private int timeOut = 300000;

		/// <summary>The total bytes for the current downlad</summary>
		private Int64 totalBytes = 0;

		/// <summary>The downloaded bytes for the current downlad</summary>
		private Int64 downloadedBytes = 0;
		
		/// <summary>The connection details for this request</summary>
		ConnectionSettingsBean connectionBean;
		
		/// <summary>File to download bean</summary>
		FileToDownloadBean fileBean;
		
		/// <summary>A request string</summary>
		private String request = null;
		
		/// <summary>The request headers</summary>
		private System.Collections.Hashtable requestHeaders = null;
		
		/// <summary>The method used in the current request, POST or GET</summary>
		private String method = null;
		
		/// <summary>For HTTP and HTTPS requests</summary>
		private HttpWebRequest webRequest = null;
		
		/// <summary>For HTTP and HTTPS responses</summary>
		private HttpWebResponse webResponse = null;
		
		/// <summary>For local file request</summary>
		private FileWebRequest fileWebRequest = null;
		
		/// <summary>For local file responses</summary>
		private FileWebResponse fileWebResponse = null;

		/// <summary>Allocate HTTPS certificates</summary>
		private String[] certificates;
		
		/// <summary>To handle exceptions while downloading</summary>
		private void DownloadFile(System.IO.Stream stream, FileStream fstream)
		{
			try
			{
				long readBytes = 0;
				
				byte[] buf = new byte[BlockSize];
				
				//read the first block
				int size = stream.Read(buf, 0, BlockSize);
				while ((size > 0) && !cancel)
				{
					//add to the already downloaded bytes
					downloadedBytes += size;
					
					//write to disk
					fstream.Write(buf, 0, size);
					
					//sum to the current number of read bytes
					readBytes += size;
					
					//Report back the downloaded data
					ReturnDownloadedSize(readBytes);
					
					//read again
					size = stream.Read(buf, 0, BlockSize);
				}
			}
			catch (Exception e)
			{
				if (fstream != null) fstream.Close();
				Logger.Error("Exception while reading from the response stream", e);
				throw e;  
			}
		}
		
		/// <summary>Returns a WebProxy right configured to connect through the provided proxy</summary>
		/// <exception cref="ConnectException"></exception>
		private WebProxy GetProxy(ConnectionSettingsBean connBean)
		{
			WebProxy proxy = null;
			NetworkCredential cred = null;
			
			if (connBean.ConnectionType == CONNECTION_TYPE.DIRECT)
			{
				logger.Information("Connection type set to DIRECT in ConnectionSettingsBean");
				return null;
			}
			else if (connBean.ConnectionType == CONNECTION_TYPE.SOCK)
			{
				Logger.Warning("Unexpected error, you shouldn't have a Socks proxy configuration when using a DirectFileDownloader instance.");
				throw new ConnectException("Can't use this implementation to connect with a Socks proxy");
			}
			
			//Client behind a proxy
			if (connBean.HostAddress != null)
			{
				logger.Information("The proxy server is-> " + connBean.HostAddress);
				
				if (connBean.HostPort != 0)
				{
					logger.Information("The host port is-> " + connBean.HostPort);
					proxy = new WebProxy(connBean.HostAddress, connBean.HostPort);
				}
				else
				{
					proxy = new WebProxy(connBean.HostAddress);
				}
				
                //Authenticate with proxy server, basic credentials
				if (connBean.NeedsAuthentication)
				{
					logger.Information("The proxy server requires authentication");
					
					if (connBean.User != null)
					{
						if (connBean.Password != null)
						{
							logger.Information("Password set to connect to the proxy server");
							cred = connBean.NetworkCredential(connBean.User, connBean.Password);
						}
						else
						{
							logger.Information("No password set to connect to the proxy server");
							cred = connBean.NetworkCredential(connBean.User, "");
						}
						
						//Set the credentials
						proxy.Credentials = cred;        
					}   
					else
					{
						logger.Information("Authentication required but not User was provided");
						throw new ConnectException("Authentication required but not User was provided");
					}
				}
			}
			else
			{
				logger.Information("The connection type was to a proxy server but not HostAddress was provided");
				throw new ConnectException("The connection type was to a proxy server but not HostAddress was provided");
			}

			return proxy;
		}

		public DirectFileDownloader()
		{
			
		}
		
		public void StartDownload()
		{
			//Flag to write or not to the stream
			bool write = true;
				
			//Chacking if we write the request string in the server stream or not. 
			if (fileBean != null && fileBean.ServerPath != null && !fileBean.ServerPath.ToLower().StartsWith("http"))
			   write = false;
		   
			Stream remStream = null;

			//The local stream to write the downloaded file
			FileStream locStream = null;
		   
			try
			{
				if (fileBean == null || fileBean.ServerPath == null)
				{
					Logger.Warning("The FileToDownloadBean instance is null or does not contains a Server Path");
					throw new NullReferenceException("No server path specified for: " + (fileBean != null ? fileBean.LocalPath : null));
				}
				
				if (fileBean.LocalPath == null)
				{
					Logger.Warning("No directory set in the target(local) system.");
					throw new NullReferenceException("No local path specified for: " + fileBean.ServerPath);
				}

				if (cancel)
				{
					return;				
				}

				Logger.Information("Uri to download-> " + fileBean.ServerPath);

				if (write)
				{
					TotalBytes = fileBean.Size;
					//Setting certificates and SSL layer
					SetCertificates();
                    System.Net.ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12 | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls;

					if (cancel)
					{
						return;				
					}
					
					//HTTP or HTTPS request
					webRequest = (HttpWebRequest) HttpWebRequest.Create(fileBean.ServerPath);
					
					//get the proxy if there is one
					
					WebProxy proxy = GetProxy(connectionBean);
					
					if (cancel)
					{
						return;				
					}
					
					//Set the proxy to connect to the host
					if (proxy != null)
					{
						webRequest.Proxy = proxy;
					}
					else
					{
						webRequest.Proxy = GlobalProxySelection.GetEmptyWebProxy();
					}
					
					//Set headers for the request
					SetRequestHeaders();
					
					webRequest.Timeout = TimeOut;
					
					if (cancel)
					{
						return;				
					}

					webRequest.AllowAutoRedirect = AllowRedirect;
					if (method != null)
					{
						webRequest.Method = Method;
					}
					if (Request != null)
					{
						try
						{
							char[] requestChars = Request.ToCharArray();
							int requestCharLen = requestChars.Length;
							int requestByteLen = System.Text.Encoding.UTF8.GetByteCount(requestChars, 0, requestCharLen);
							
							//set the request length
							webRequest.ContentLength = requestByteLen;
							
							if (cancel)
							{
								return;				
							}

							//get the stream to write the request and write it
							Stream reqStream = webRequest.GetRequestStream();
							if (reqStream.CanWrite)
							{
								byte[] requestBytes = System.Text.Encoding.UTF8.GetBytes(Request);
								reqStream.Write(requestBytes, 0, requestBytes.Length);
							}
							else
							{
								Logger.Warning("Was not possible to write in the stream for the current request.");
								throw new DownloadException("Was not possible to write in the stream for the current request.");
							}
							
							if (reqStream != null) reqStream.Close();
						}
						catch (System.IO.IOException ioEx)
						{
							Logger.Error("IO Exception seting the request: " + request, ioEx);
							throw new DownloadException("An error happened while writing the POST content", ioEx);
						}
						catch (System.NotSupportedException notEx)
						{
							Logger.Error("Not supported operation exception", notEx);
							throw new DownloadException("Not supported operation exception", notEx);
						}
						catch (Exception ex)
						{
							if (ex is DownloadException)
							{
								throw ex;
							}
							Logger.Error("Unexpected exception setting the request-> " + request, ex);
							throw new DownloadException("Exception setting the request content");
						}
					}
					
					Logger.Information("The current download will start in " + DownloadedBytes + " bytes.");
					
					if (cancel)
					{
						return;				
					}

					//Set the range to resume or start the download		
					webRequest.AddRange((int)DownloadedBytes);

					//perform the web request
					webResponse = (HttpWebResponse) webRequest.GetResponse();

					if (cancel)
					{
						return;				
					}

					//Open the remote file stream
					remStream = webResponse.GetResponseStream();
					if (webResponse.StatusCode != HttpStatusCode.PartialContent)
					{
						downloadedBytes = 0;
					}
					
					if (cancel)
					{
						return;				
					}
					
					if (webRequest.Method != HEAD_METHOD)
					{   
						string path = fileBean.LocalPath.Replace('\\', '/');
						Logger.Information("Local path set to: " + path);
						
						System.IO.FileInfo fileInfo = new System.IO.FileInfo(path);

						Logger.Information("The folder structure for the current download is: " + fileInfo.Directory);
						
						//check if the folder structure exists, if not, creates it
						if(!fileInfo.Directory.Exists)
						{   
							Logger.Information("The directory structure: " + fileInfo.DirectoryName + ", does not exist, it will be created");

							if (cancel)
							{
								return;				
							}
							
							//folder structure doesn't exist, create it
							System.IO.Directory.CreateDirectory(fileInfo.DirectoryName);
							Logger.Information("The directory structure: " + fileInfo.DirectoryName + " created successfully");
						}

						//get the right local stream
						if (DownloadedBytes == 0 || !File.Exists(path))
						{
							locStream = new FileStream(path, FileMode.Create);
						}
						else
						{
							locStream =	new FileStream(path, FileMode.OpenOrCreate);
							locStream.Seek(downloadedBytes, SeekOrigin.Begin);
						}
					}

					if (cancel)
					{
						return;				
					}

					//download the file
					DownloadFile(remStream, locStream);

					if (cancel)
					{
						return;				
					}
					
					//when the download completes, get the status code
					this.responseStatus = (int) webResponse.StatusCode;
					Logger.Information("Download for: " + fileBean.ServerPath + " finished with status code: " + responseStatus);

					//close the file stream
					if (locStream != null) locStream.Close();
					
					//close the downloading stream
					remStream.Close();

					//finish connection
					webResponse.Close();
					
					if (cancel)
					{
						return;				
					}

				}
				else
				{
					TotalBytes = fileBean.Size;

					if (cancel)
					{
						return;				
					}

					//we have a copy operation, local file
					fileWebRequest = (FileWebRequest) FileWebRequest.Create(fileBean.ServerPath);
					
					//get the proxy if there is one
					WebProxy proxy = GetProxy(connectionBean);
					
					if (cancel)
					{
						return;				
					}
					
					//Set the proxy to connect to the host
					if (proxy != null)
					{
						fileWebRequest.Proxy = proxy;
					}
					else
					{
						fileWebRequest.Proxy = GlobalProxySelection.GetEmptyWebProxy();
					}

					fileWebRequest.Timeout = TimeOut;
					
					if (cancel)
					{
						return;				
					}
					
					if (method != null)
					{
						fileWebRequest.Method = Method;
					}
					
					if (Request != null)
					{
						try
						{
							char[] requestChars = Request.ToCharArray();
							int requestCharLen = requestChars.Length;
							int requestByteLen = System.Text.Encoding.UTF8.GetByteCount(requestChars, 0, requestCharLen);
							
							//set the request length
							fileWebRequest.ContentLength = requestByteLen;
							
							if (cancel)
							{
								return;				
							}
							
							//get the stream to write the request and write it
							Stream reqStream = fileWebRequest.GetRequestStream();
							if (reqStream.CanWrite)
							{
								byte[] requestBytes = System.Text.Encoding.UTF8.GetBytes(Request);
								reqStream.Write(requestBytes, 0, requestBytes.Length);
							}
							else
							{
								Logger.Warning("Was not possible to write in the stream for the current request.");
								throw new DownloadException("Was not possible to write in the stream for the current request.");
							}
							if (reqStream != null) reqStream.Close();
						}
						catch (System.IO.IOException ioEx)
						{
							Logger.Error("IO Exception seting the request: " + request, ioEx);
							throw new DownloadException("An error happened while writing the POST content", ioEx);
						}
						catch (System.NotSupportedException notEx)
						{
							Logger.Error("Not supported operation exception", notEx);
							throw new DownloadException("Not supported operation exception", notEx);
						}
						catch (Exception ex)
						{
							if (ex is DownloadException)
							{
								throw ex;
							}
							Logger.Error("Unexpected exception setting the request-> " + request, ex);
							throw new DownloadException("Exception setting the request content");
						}
					}
					
					Logger.Information("The current download will start in " + DownloadedBytes + " bytes.");
					
					if (cancel)
					{
						return;				
					}
	
					//perform the web request
					fileWebResponse = (FileWebResponse) fileWebRequest.GetResponse();
					
					if (cancel)
					{
						return;				
					}

					//Open the remote file stream
					remStream = fileWebResponse.GetResponseStream();
					if (remStream.CanSeek)
					{
						remStream.Seek(downloadedBytes, SeekOrigin.Begin);
					}
					else
					{
						downloadedBytes = 0;
					}
					
					if (cancel)
					{
						return;				
					}
					
					if (fileWebRequest.Method != HEAD_METHOD)
					{   
						string path = fileBean.LocalPath.Replace('\\', '/');
						Logger.Information("Local path set to: " + path);
						
						System.IO.FileInfo fileInfo = new System.IO.FileInfo(path);

						Logger.Information("The folder structure for the current download is: " + fileInfo.Directory);
						
						//check if the folder structure exists, if not, creates it
						if(!fileInfo.Directory.Exists)
						{   
							Logger.Information("The directory structure: " + fileInfo.DirectoryName + ", does not exist, it will be created");

							if (cancel)
							{
								return;				
							}
							
							//folder structure doesn't exist, create it
							System.IO.Directory.CreateDirectory(fileInfo.DirectoryName);
							Logger.Information("The directory structure: " + fileInfo.DirectoryName + " created successfully");
						}

						//get the right local stream
						if (DownloadedBytes == 0 || !File.Exists(path))
						{
							locStream = new FileStream(path, FileMode.Create);
						}
						else
						{
							locStream =	new FileStream(path, FileMode.OpenOrCreate);
							locStream.Seek(downloadedBytes, SeekOrigin.Begin);
						}
					}

					if (cancel)
					{
						return;				
					}

					//download the file
					DownloadFile(remStream, locStream);

					if (cancel)
					{
						return;				
					}
					
					//close the file stream
					if (locStream != null) locStream.Close();
					
					//close the downloading stream
					remStream.Close();

					//finish connection
					fileWebResponse.Close();
					
					if (cancel)
					{
						return;				
					}
				}
			}
			catch (WebException webEx)
			{
				Logger.Error("Error for-> " + fileBean.ServerPath + "\n" + webEx.Message, webEx);
				
				if (webEx.Status == System.Net.WebExceptionStatus.TrustFailure)
				{
					throw new CertificateValidationException("Error at DirectFileDownloader when validating certificates, or a secure channel cannot be established.");
				}
				
				if (webEx.Response != null)
				{
					this.responseStatus = (int) ((HttpWebResponse)webEx.Response).StatusCode;
					
					if (writeErrorStream)
					{
						//write the response into a file to show it to the user
						Stream webStream = null;
						FileStream fileStream = null;
						try
						{
							webStream = webEx.Response.GetResponseStream();
							fileStream = new FileStream(fileBean.LocalPath, FileMode.Create);
							
							if (cancel)
							{
								return;				
							}
							
							DownloadFile(webStream, fileStream);
						}
						catch
						{
							Logger.Information("Can't read/write the error response stream");
						}
						finally
						{
							if (webStream != null) webStream.Close();
							
							if (fileStream != null) fileStream.Close();
							if (webEx.Response != null) webEx.Response.Close();
						}
					}
				}
			}
			catch (ProtocolViolationException protoEx)
			{
				Logger.Error("Protocol Error: " + protoEx.Message, protoEx);
				throw protoEx;
			}
			catch (UriFormatException uriEx)
			{
				Logger.Error("URI Format Error: " + uriEx.Message, uriEx);
				throw uriEx;
			}
			catch (NotSupportedException notSupEx)
			{
				Logger.Error("Unknown Protocol: " + notSupEx.Message, notSupEx);
				throw notSupEx;
			}
			catch (IOException ioEx)
			{
				Logger.Error("I/O Error: " + ioEx.Message, ioEx);
				throw ioEx;
			}
			catch(ProxyAuthenticationCanceledException pacc)
			{
				Logger.Error("The user canceled when autenticating with the proxy.", pacc);
				throw pacc;
			}
			finally
			{
				if (webResponse != null) webResponse.Close();
				if (fileWebResponse != null) fileWebResponse.Close();
				if (locStream != null) locStream.Close();
			}
		}
		
		public void CancelDownload()
		{
			cancel = true;
		}
		
		///<summary>Adds an additional HTTP header</summary>
		public void AddHeader(String header, String val)
		{
			if (requestHeaders == null)
			{
				requestHeaders = new System.Collections.Hashtable();
			}
			
			requestHeaders.Add(header, val);
		}
		
		public String GetHeader(String header)
		{
			if (webResponse != null)
			{
				return webResponse.Headers[header];
			}
			
			return null;
		}
		
		/// <summary>To allow redirections</summary>
		public bool AllowRedirect
		{
			set { allowAutoRedirect = value; }
			get { return allowAutoRedirect; }
		}
		
		public int ResponseStatus
		{
			get { return this.responseStatus; }
			set { this.responseStatus = value; }
		}
		
		public ConnectionSettingsBean connectionSettingsBean
		{
			set{ connectionBean = value; }
		}
		
		public FileToDownloadBean fileToDownloadBean
		{
			set{ fileBean = value; }
		}
		
		public String Request
		{
			set{ request = value; }
			get{ return request; }
		}

		public String Method
		{
			set{ method = value; }
			get{ return method; }
		}

		public Int64 TotalBytes
		{
			set{ totalBytes = value; }
			get{ return totalBytes; }
		}
		
		public Int64 DownloadedBytes
		{
			get{ return downloadedBytes; }
		}
		
		public String[] Certificates
		{
			set{ certificates = value; }
			get{ return certificates; }
		}

		public int MaxRedirects
		{
			set{ maxRedirects = value; }
			get{ return maxRedirects; }
		}

		public int BlockSize
		{
			set{ blockSize = value; }
			get{ return blockSize; }
		}
		
		public ILogger Logger
		{
			set{ logger = value; }
			get{ return logger; }
		}

		public int TimeOut
		{
			get{return timeOut;}
			set{timeOut = value;}
		}
		
		public bool WriteResponseErrorStream
		{
			set {writeErrorStream = value;}
		}
		
		private void SetRequest()
		{
			//Write the content of request to the server stream
			Stream stream = webRequest.GetRequestStream();
			byte[] buf = System.Text.Encoding.ASCII.GetBytes(request);
			stream.Write(buf, 0, buf.Length);
			stream.Close();
		}
		
		private void SetRequestHeaders()
		{
			if (requestHeaders != null)
			{
				IDictionaryEnumerator enu = requestHeaders.GetEnumerator();
				while (enu.MoveNext())
				{
					String headerName   = (String)enu.Entry.Key;
					String headerValues = (String)enu.Entry.Value;
					try
					{
						switch(headerName)
						{
							case ACCEPT: webRequest.Accept = headerValues; break;
							case CONTENT_TYPE: webRequest.ContentType = headerValues; break;
							case CONTENT_LENGTH: webRequest.ContentLength = Int32.Parse(headerValues); break;
							case USER_AGENT: webRequest.UserAgent = headerValues; break;
							default: webRequest.Headers.Add((String)enu.Entry.Key, (String)enu.Entry.Value); break;
						}
					}
					catch(Exception e)
					{
						logger.Error("An error ocurred while setting the header: " + headerName, e);
					}
				}
			}
		}
		
		private void SetCertificates()
		{
			bool assigned = true;
			
			if (Certificates != null)
			{
				try
				{
					//make sure we are not duplicating the certificates
					assigned = CertificateValidator.Equals(Certificates);
					
					//no had to assign
					if (!assigned)
					{
						Logger.Information("Setting certificates...");
						CertificateValidator.certificates = Certificates;
						ServicePointManager.CertificatePolicy = new CertificateValidator();
					}
				}
				catch(Exception e)
				{
					Logger.Error("An error ocurred while setting the digital certificates for this download", e);
				}
			}
		}
		
      	public void SetDownloadDelegate(downloadingDelegate downDelegate)
      	{
         	this.downDelegate = downDelegate;
      	}
	}
	
	/// <summary>Exceptions thrown in connection errors or such.</summary>
	public class ConnectException: Exception
	{
		public ConnectException() : base()
		{}
		
		public ConnectException(String msg) : base(msg)
		{}

		public ConnectException(String msg, Exception inner) : base(msg, inner)
		{}
	}

    public class NotEnoughDiskSpace : Exception
    {
        public NotEnoughDiskSpace()
            : base()
        { }

        public NotEnoughDiskSpace(String msg)
            : base(msg)
        { }

        public NotEnoughDiskSpace(String msg, Exception inner)
            : base(msg, inner)
        { }
    }
}
