/*
 * Picks the download process from the shared Engine instance's Downloader setting: HTTPS yields an
 * HttpsFileDownloaderProcess, and any other value yields an IndexRepositoryDownloaderProcess.
 */
using Telrevex.Delivery.Model;
using Velnelix.Engine.Process;

namespace Velnelix.Engine
{
   public class FactoryFileDownloader
   {
      private Engine engine = Engine.Instance;
      
      public FactoryFileDownloader(){}

      public IProcess GetFileDownloader()
      {
         if ( engine.Downloader == EnumDownloaders.HTTPS )
         {
            return new HttpsFileDownloaderProcess();
         }
         else
         {
            return new IndexRepositoryDownloaderProcess();
         }
      }
   }
}
