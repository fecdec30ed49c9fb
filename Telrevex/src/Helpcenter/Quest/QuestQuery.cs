using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Net;
using System.Xml;
using Telrevex.ConnectionSettings;
using Telrevex.FileDownloader;
using Telrevex.Log;

namespace Telrevex.Helpcenter.Quest
{
	/// <summary>
	/// Asks the content server which packages it has for one machine type and operating system.
	/// The request is a GET of "&lt;server&gt;catalog/&lt;MTM&gt;_&lt;OS&gt;.xml"; the reply lists one
	/// Descriptor element a package, each child named after a Descriptor property:
	/// <code>
	/// &lt;Catalog mtm="1234" os="WIN7"&gt;
	///   &lt;Descriptor&gt;
	///     &lt;FileName&gt;pkg1abc_2_.xml&lt;/FileName&gt;
	///     &lt;FileDescription&gt;Audio driver&lt;/FileDescription&gt;
	///     &lt;Version&gt;1.00&lt;/Version&gt;
	///     &lt;ReleaseDate&gt;2024-01-31&lt;/ReleaseDate&gt;
	///     &lt;Size&gt;1234&lt;/Size&gt;
	///     &lt;Url&gt;packages/pkg1abc/pkg1abc_2_.xml&lt;/Url&gt;
	///     &lt;Mode&gt;HTTPS&lt;/Mode&gt;
	///     &lt;SHA256&gt;...&lt;/SHA256&gt;
	///   &lt;/Descriptor&gt;
	/// &lt;/Catalog&gt;
	/// </code>
	/// FileName is the package descriptor's name, "&lt;id&gt;_2_.xml", and Url where it is, absolute or
	/// relative to the package server. The request goes through the connection settings (direct,
	/// proxy or SOCKS) and the certificate check of the downloads, and does not follow redirects.
	/// </summary>
	public class QuestQuery
	{
		private const string CATALOG_FOLDER = "catalog/";
		private const string CATALOG = "Catalog";
		private const string DESCRIPTOR = "Descriptor";
		private const string GET_METHOD = "GET";
		private const string USER_AGENT = "User-Agent";
		private const string LOCATION = "Location";

		private string server;
		private IConnectionSettings connectionSettings;
		private ILogger logger;
		private string[] certificates;
		private int timeOut = 300000;
		private string userAgent;

		/// <summary>
		/// server is the address the catalogs are under, ending with "/", e.g.
		/// "http://127.0.0.1:8080/".
		/// </summary>
		public QuestQuery(string server, IConnectionSettings connectionSettings)
		{
			this.server = server;
			this.connectionSettings = connectionSettings;
		}

		public ILogger Logger
		{
			get { return logger; }
			set { logger = value; }
		}

		/// <summary>
		/// The strings one of which the server certificate's Subject must hold.
		/// </summary>
		public string[] Certificates
		{
			get { return certificates; }
			set { certificates = value; }
		}

		/// <summary>
		/// Milliseconds to wait for the server.
		/// </summary>
		public int TimeOut
		{
			get { return timeOut; }
			set { timeOut = value; }
		}

		public string UserAgent
		{
			set { userAgent = value; }
		}

		/// <summary>
		/// The address of the catalog of one machine type and operating system.
		/// </summary>
		public string GetCatalogUrl(string mtm, string os)
		{
			return server + CATALOG_FOLDER + Uri.EscapeDataString(mtm) + "_" + Uri.EscapeDataString(os) + ".xml";
		}

		/// <summary>
		/// The packages the server has for the machine type and operating system.
		/// </summary>
		/// @throw CatalogNotFoundException when the server has no catalog for them (404)
		/// @throw NoResultsFoundException when the catalog lists no package
		/// @throw CatalogErrorException when the catalog can not be read
		/// @throw MovedPermanentlyException, MovedTemporarilyException when the server answers 301,
		/// or 302 or 307; Url holds the new location
		/// @throw InvalidCertificateException when the server certificate is not trusted
		/// @throw UnknownException when the server can not be reached or gives another answer
		public Descriptor[] GetDescriptors(string mtm, string os)
		{
			string url = GetCatalogUrl(mtm, os);
			string catalog = Path.GetTempFileName();
			try
			{
				logger.Information("Asking the content server for the catalog " + url);
				IFileDownloader connection = null;
				try
				{
					FileToDownloadBean bean = new FileToDownloadBean();
					bean.ServerPath = url;
					bean.LocalPath = catalog;
					ConnectionSettingsBean connectionBean = connectionSettings.GetConnectionForURL(url);
					connection = FactoryFileDownloader.GetInstance(connectionBean);
					connection.connectionSettingsBean = connectionBean;
					connection.fileToDownloadBean = bean;
					connection.AllowRedirect = false;
					connection.Certificates = certificates;
					connection.TimeOut = timeOut;
					connection.Logger = logger;
					connection.WriteResponseErrorStream = false;
					connection.Method = GET_METHOD;
					if (userAgent != null)
					{
						connection.AddHeader(USER_AGENT, userAgent);
					}
					connection.StartDownload();
				}
				catch (CertificateValidationException e)
				{
					throw new InvalidCertificateException("The certificate of " + url + " is not trusted", e);
				}
				catch (Exception e)
				{
					throw new UnknownException("The catalog " + url + " could not be asked for: " + e.Message, e);
				}

				switch ((HttpStatusCode) connection.ResponseStatus)
				{
					case HttpStatusCode.OK:
					case HttpStatusCode.PartialContent:
						break;
					case HttpStatusCode.MovedPermanently:
						MovedPermanentlyException moved = new MovedPermanentlyException("The catalog " + url + " has moved permanently");
						moved.Url = connection.GetHeader(LOCATION);
						throw moved;
					case HttpStatusCode.Found:
					case HttpStatusCode.TemporaryRedirect:
						MovedTemporarilyException movedTemporarily = new MovedTemporarilyException("The catalog " + url + " has moved temporarily");
						movedTemporarily.Url = connection.GetHeader(LOCATION);
						throw movedTemporarily;
					case HttpStatusCode.NotFound:
						throw new CatalogNotFoundException("The server has no catalog for " + mtm + " " + os);
					case 0:
						throw new UnknownException("The server did not answer for " + url);
					default:
						throw new UnknownException("The server answered " + connection.ResponseStatus + " for " + url);
				}

				Descriptor[] descriptors = ReadCatalog(catalog, url);
				if (descriptors.Length == 0)
				{
					throw new NoResultsFoundException("The catalog lists no package for " + mtm + " " + os);
				}
				logger.Information("The catalog " + url + " lists " + descriptors.Length + " packages");
				return descriptors;
			}
			finally
			{
				File.Delete(catalog);
			}
		}

		/// @throw CatalogErrorException when the file is not a catalog
		private static Descriptor[] ReadCatalog(string file, string url)
		{
			ArrayList list = new ArrayList();
			try
			{
				XmlDocument document = new XmlDocument();
				document.Load(file);
				if (document.DocumentElement.Name != CATALOG)
				{
					throw new XmlException("The root element is " + document.DocumentElement.Name);
				}
				foreach (XmlNode node in document.DocumentElement.SelectNodes(DESCRIPTOR))
				{
					Descriptor descriptor = new Descriptor();
					descriptor.FileName = Text(node, "FileName");
					descriptor.FileDescription = Text(node, "FileDescription");
					descriptor.Version = Text(node, "Version");
					descriptor.ReleaseDate = Text(node, "ReleaseDate");
					string size = Text(node, "Size");
					descriptor.Size = (size == null || size.Length == 0) ? 0 : int.Parse(size, CultureInfo.InvariantCulture);
					descriptor.Url = Text(node, "Url");
					descriptor.Mode = Text(node, "Mode");
					descriptor.SHA256 = Text(node, "SHA256");
					// A package without a name or a location can not be fetched.
					if (descriptor.FileName == null || descriptor.FileName.Length == 0 || descriptor.Url == null || descriptor.Url.Length == 0)
					{
						throw new XmlException("A Descriptor lacks its FileName or Url");
					}
					list.Add(descriptor);
				}
			}
			catch (Exception e)
			{
				throw new CatalogErrorException("The catalog " + url + " can not be read: " + e.Message, e);
			}
			return list.ToArray(typeof(Descriptor)) as Descriptor[];
		}

		private static string Text(XmlNode node, string name)
		{
			XmlNode child = node.SelectSingleNode(name);
			return (child == null) ? null : child.InnerText.Trim();
		}
	}
}
