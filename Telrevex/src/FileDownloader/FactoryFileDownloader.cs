/*
 * Picks an IFileDownloader from the bean's connection type. DIRECT and PROXY both get
 * DirectFileDownloader and SOCK gets SocksFileDownloader. Any other type, or an exception such as
 * a null bean, is logged to the console and yields null.
 */
using System;
using Telrevex.ConnectionSettings;

namespace Telrevex.FileDownloader {
	public class FactoryFileDownloader {
		public static IFileDownloader GetInstance (ConnectionSettingsBean bean) {
			try {
				switch (bean.ConnectionType) {
					case CONNECTION_TYPE.DIRECT :
						return new DirectFileDownloader();
					case CONNECTION_TYPE.PROXY :
						return new DirectFileDownloader();
					case CONNECTION_TYPE.SOCK :
						return new SocksFileDownloader();
				}
			}catch(Exception e) {
				Console.WriteLine("An error ocurred while getting a IFileDownloader implementation: "+e.StackTrace+", "+e.Message);
			}
			return null;
		}
	}
}
