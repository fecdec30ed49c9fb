// Stand-in for the vendor's content server, which the programs reach over HTTP(S).
// A small HTTP server on 127.0.0.1 that serves the files of one folder, the url path naming
// the file below it. It runs until it is killed.
//   ContentServer.exe <folder> <port>
// GET answers 200 with the file, or 206 with the part asked by "Range: bytes=a-" or "bytes=a-b"
// (416 when it starts past the end);
// HEAD answers the same headers without the body; a missing file gives 404.
using System;
using System.IO;
using System.Net;

namespace ContentServer
{
    class ContentServer
    {
        static int Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.Error.WriteLine("usage: ContentServer.exe <folder> <port>");
                return 1;
            }
            string root = Path.GetFullPath(args[0]).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string prefix = "http://127.0.0.1:" + int.Parse(args[1]) + "/";
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            Console.WriteLine("ContentServer serving " + root + " at " + prefix);
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                try
                {
                    Serve(root, context.Request, context.Response);
                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine(ex.Message);
                }
                finally
                {
                    context.Response.Close();
                }
            }
        }

        static void Serve(string root, HttpListenerRequest request, HttpListenerResponse response)
        {
            string path = Path.GetFullPath(Path.Combine(root, Uri.UnescapeDataString(request.Url.AbsolutePath).TrimStart('/')));
            if (!path.StartsWith(root) || !File.Exists(path))
            {
                response.StatusCode = 404;
                return;
            }
            using (FileStream file = File.OpenRead(path))
            {
                long start = 0;
                long end = file.Length - 1;
                string range = request.Headers["Range"];
                if (range != null && range.StartsWith("bytes=") && file.Length > 0)
                {
                    string[] parts = range.Substring(6).Split('-');
                    start = long.Parse(parts[0]);
                    if (parts[1].Length > 0)
                    {
                        end = Math.Min(long.Parse(parts[1]), end);
                    }
                    if (start > end)
                    {
                        response.StatusCode = 416;
                        response.AddHeader("Content-Range", "bytes */" + file.Length);
                        return;
                    }
                    response.StatusCode = 206;
                    response.AddHeader("Content-Range", "bytes " + start + "-" + end + "/" + file.Length);
                }
                response.ContentLength64 = end - start + 1;
                if (request.HttpMethod == "HEAD")
                {
                    return;
                }
                file.Seek(start, SeekOrigin.Begin);
                byte[] buffer = new byte[65536];
                for (long left = end - start + 1; left > 0; )
                {
                    int read = file.Read(buffer, 0, (int) Math.Min(buffer.Length, left));
                    response.OutputStream.Write(buffer, 0, read);
                    left -= read;
                }
            }
        }
    }
}
