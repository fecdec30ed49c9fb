// Stand-in for SocksSSLConnector.SocksConnector, the SOCKS client library of the original product,
// which no package registry serves. Compiled into Telrevex.dll. It has only the members that
// 004 FileDownloader/SocksFileDownloader.cs and ConnectionSettings/ConnectionSettings.cs call:
// a SOCKS5 CONNECT without authentication through the proxy named "socks=host:port", then one
// HTTP request over the tunnel (through SslStream for https urls), its status and headers, and
// the body written to the local path.
using System;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace SocksSSLConnector
{
    public class SocksConnector
    {
        private const int TIMEOUT = 300000;
        private const int MAX_REDIRECTS = 6;

        /// <summary>
        /// The url to fetch; it gives the scheme (https goes through SSL) and the port.
        /// </summary>
        public string url;

        /// <summary>
        /// The response headers, one "Name: value\n" line each, without the status line.
        /// </summary>
        public string responseHeaders = "";

        private string proxyHost;
        private int proxyPort = 1080;
        private string serverName;
        private string objectName;
        private string method = "GET";
        private string localPath;
        private string body;
        private string requestHeaders = "";
        private int blockSize = 4096;
        private bool allowAutoRedirect = true;
        private bool rangeSet;
        private long rangeStart;

        private TcpClient client;
        private Stream stream;
        private string subjectInfo;
        private string status;
        private string contentLength;
        private long progress;
        private bool cancelled;
        private string error;
        private int errorCode;

        public void ProxyName(string proxy)
        {
            string hostPort = proxy.Substring(proxy.IndexOf('=') + 1).Trim();
            int pos = hostPort.LastIndexOf(':');
            proxyHost = pos > 0 ? hostPort.Substring(0, pos) : hostPort;
            if (pos > 0)
            {
                proxyPort = int.Parse(hostPort.Substring(pos + 1));
            }
        }

        public void ServerName(string name)
        {
            serverName = name;
        }

        public void ObjectName(string name)
        {
            objectName = name;
        }

        public void Method(string name)
        {
            method = name;
        }

        public void LocalPath(string path)
        {
            localPath = path;
        }

        /// <summary>
        /// The request body (sent as UTF-8 with its Content-Length), as DirectFileDownloader does.
        /// </summary>
        public void Request(string content)
        {
            body = content;
        }

        public void BlockSize(int size)
        {
            blockSize = size;
        }

        public void AllowAutoRedirect(bool allow)
        {
            allowAutoRedirect = allow;
        }

        /// <summary>
        /// The caller matches SubjectInfo against these names itself.
        /// </summary>
        public void Certificates(string[] names)
        {
        }

        /// <summary>
        /// Asks for the bytes from offset on; a 206 answer is written into the local file from offset on.
        /// </summary>
        public void AddRange(uint offset)
        {
            rangeSet = true;
            rangeStart = offset;
        }

        /// <summary>
        /// Adds one header line ("Name: value") to the request.
        /// </summary>
        public void AddRequestHeaders(string header)
        {
            requestHeaders += header.Trim() + "\r\n";
        }

        /// <summary>
        /// The subject of the server certificate for https; for http, "CN=" and the server name.
        /// </summary>
        public string SubjectInfo
        {
            get
            {
                return subjectInfo;
            }
        }

        /// <summary>
        /// The value of the Content-Length response header, or null.
        /// </summary>
        public string ContentLength
        {
            get
            {
                return contentLength;
            }
        }

        public string ResponseStatus()
        {
            return status;
        }

        public long Progress()
        {
            return progress;
        }

        public string GetError()
        {
            return error;
        }

        public int GetErorCode()
        {
            return errorCode;
        }

        public void Cancel()
        {
            cancelled = true;
            CloseInternetHandles();
        }

        public void CloseInternetHandles()
        {
            if (stream != null)
            {
                stream.Close();
                stream = null;
            }
            if (client != null)
            {
                client.Close();
                client = null;
            }
        }

        /// <summary>
        /// Opens the tunnel to the server through the proxy; throws when it cannot.
        /// </summary>
        public void SocksWebConnect()
        {
            requestHeaders = "";
            responseHeaders = "";
            status = null;
            contentLength = null;
            progress = 0;
            cancelled = false;
            error = null;
            errorCode = 0;
            try
            {
                Connect();
            }
            catch (Exception e)
            {
                SetError(e);
                CloseInternetHandles();
                throw;
            }
        }

        /// <summary>
        /// Sends the request and reads the status and the headers; false when that failed.
        /// </summary>
        public bool SocksWebRequest()
        {
            try
            {
                for (int redirects = 0; ; redirects++)
                {
                    SendRequest();
                    ReadResponseHeaders();
                    string location = GetResponseHeader("Location");
                    if (!allowAutoRedirect || !status.StartsWith("3") || location == null || redirects >= MAX_REDIRECTS)
                    {
                        return true;
                    }
                    CloseInternetHandles();
                    Uri uri = new Uri(new Uri(url), location);
                    url = uri.ToString();
                    serverName = uri.Host;
                    objectName = uri.PathAndQuery;
                    Connect();
                }
            }
            catch (Exception e)
            {
                SetError(e);
                CloseInternetHandles();
                return false;
            }
        }

        /// <summary>
        /// Writes the response body to the local path, then closes the connection.
        /// </summary>
        public void SocksWebResponse()
        {
            FileStream file = null;
            try
            {
                if (stream == null || method == "HEAD" || localPath == null || localPath.Length == 0)
                {
                    return;
                }
                if (rangeSet && status == "206")
                {
                    file = new FileStream(localPath, FileMode.OpenOrCreate);
                    file.Seek(rangeStart, SeekOrigin.Begin);
                    progress = rangeStart;
                }
                else
                {
                    file = new FileStream(localPath, FileMode.Create);
                }
                long remaining = contentLength != null ? long.Parse(contentLength) : long.MaxValue;
                byte[] buffer = new byte[blockSize];
                int read;
                while (remaining > 0 && !cancelled && (read = stream.Read(buffer, 0, (int) Math.Min(buffer.Length, remaining))) > 0)
                {
                    file.Write(buffer, 0, read);
                    remaining -= read;
                    progress += read;
                }
            }
            catch (Exception e)
            {
                if (!cancelled)
                {
                    SetError(e);
                    throw;
                }
            }
            finally
            {
                if (file != null)
                {
                    file.Close();
                }
                CloseInternetHandles();
            }
        }

        private void Connect()
        {
            Uri uri = new Uri(url);
            client = new TcpClient(proxyHost, proxyPort);
            client.ReceiveTimeout = TIMEOUT;
            client.SendTimeout = TIMEOUT;
            stream = client.GetStream();

            // Greeting: version 5, one method, "no authentication"
            stream.Write(new byte[] { 5, 1, 0 }, 0, 3);
            byte[] reply = ReadBytes(2);
            if (reply[0] != 5 || reply[1] != 0)
            {
                errorCode = reply[1];
                throw new IOException("The SOCKS proxy refused the connection without authentication");
            }

            // CONNECT to the server by its address or its name
            MemoryStream connect = new MemoryStream();
            connect.Write(new byte[] { 5, 1, 0 }, 0, 3);
            IPAddress ip;
            if (IPAddress.TryParse(serverName, out ip))
            {
                connect.WriteByte((byte) (ip.AddressFamily == AddressFamily.InterNetwork ? 1 : 4));
                byte[] address = ip.GetAddressBytes();
                connect.Write(address, 0, address.Length);
            }
            else
            {
                byte[] name = Encoding.ASCII.GetBytes(serverName);
                connect.WriteByte(3);
                connect.WriteByte((byte) name.Length);
                connect.Write(name, 0, name.Length);
            }
            connect.WriteByte((byte) (uri.Port >> 8));
            connect.WriteByte((byte) uri.Port);
            stream.Write(connect.ToArray(), 0, (int) connect.Length);

            reply = ReadBytes(4);
            if (reply[1] != 0)
            {
                errorCode = reply[1];
                throw new IOException("The SOCKS proxy could not connect to " + serverName + ":" + uri.Port + " (reply " + reply[1] + ")");
            }
            // Skip the bound address and port
            ReadBytes(reply[3] == 1 ? 4 + 2 : reply[3] == 4 ? 16 + 2 : ReadBytes(1)[0] + 2);

            if (uri.Scheme == Uri.UriSchemeHttps)
            {
                SslStream ssl = new SslStream(stream, false, delegate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors errors) { return errors == SslPolicyErrors.None; });
                ssl.AuthenticateAsClient(serverName);
                subjectInfo = ssl.RemoteCertificate.Subject;
                stream = ssl;
            }
            else
            {
                subjectInfo = "CN=" + serverName;
            }
            stream = new BufferedStream(stream);
        }

        private void SendRequest()
        {
            Uri uri = new Uri(url);
            StringBuilder head = new StringBuilder();
            head.Append(method + " " + (objectName != null ? objectName : uri.PathAndQuery) + " HTTP/1.0\r\n");
            head.Append("Host: " + serverName + (uri.IsDefaultPort ? "" : ":" + uri.Port) + "\r\n");
            if (rangeSet)
            {
                head.Append("Range: bytes=" + rangeStart + "-\r\n");
            }
            byte[] content = Encoding.UTF8.GetBytes(body != null ? body : "");
            if (content.Length > 0)
            {
                head.Append("Content-Length: " + content.Length + "\r\n");
            }
            head.Append(requestHeaders + "\r\n");
            byte[] bytes = Encoding.ASCII.GetBytes(head.ToString());
            stream.Write(bytes, 0, bytes.Length);
            stream.Write(content, 0, content.Length);
            stream.Flush();
        }

        private void ReadResponseHeaders()
        {
            string statusLine = ReadLine();
            string[] parts = statusLine.Split(' ');
            if (parts.Length < 2 || !parts[0].StartsWith("HTTP/"))
            {
                throw new IOException("Not an HTTP response: " + statusLine);
            }
            status = parts[1];
            responseHeaders = "";
            for (string line = ReadLine(); line.Length > 0; line = ReadLine())
            {
                responseHeaders += line + "\n";
            }
            contentLength = GetResponseHeader("Content-Length");
        }

        private string GetResponseHeader(string name)
        {
            foreach (string line in responseHeaders.Split('\n'))
            {
                int index = line.IndexOf(':');
                if (index > 0 && string.Compare(line.Substring(0, index).Trim(), name, true) == 0)
                {
                    return line.Substring(index + 1).Trim();
                }
            }
            return null;
        }

        private string ReadLine()
        {
            StringBuilder line = new StringBuilder();
            for (int b = stream.ReadByte(); b != '\n'; b = stream.ReadByte())
            {
                if (b < 0)
                {
                    throw new IOException("The connection closed before the end of the response headers");
                }
                if (b != '\r')
                {
                    line.Append((char) b);
                }
            }
            return line.ToString();
        }

        private byte[] ReadBytes(int count)
        {
            byte[] bytes = new byte[count];
            for (int done = 0, read; done < count; done += read)
            {
                read = stream.Read(bytes, done, count - done);
                if (read <= 0)
                {
                    throw new IOException("The SOCKS proxy closed the connection");
                }
            }
            return bytes;
        }

        private void SetError(Exception e)
        {
            error = e.Message;
            if (e is SocketException)
            {
                errorCode = ((SocketException) e).ErrorCode;
            }
        }
    }
}
