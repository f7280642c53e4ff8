/*
 * Serves files from the working directory over a local HTTP listener and launches a companion
 * executable. Main minimizes its console, builds a WebServer on localhost port 8080 with
 * SendResponse as the handler, runs it, starts elginAppWindows.exe and stops the server after a
 * key press. SendResponse maps a request URL to a file and returns its text.
 */
using System;
using System.Net;
using System.Text;
using System.IO;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace drabeTix
{
    class Program
    {
        public const int SW_SHOWMINIMIZED = 2;


        [DllImport("user32.dll")]
        public static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);

        static void Main(string[] args)
        {
            
            try
            {
                // Get the current process' window handle
                var hWnd = Process.GetCurrentProcess().MainWindowHandle;

                // Minimize the window
                ShowWindow(hWnd, SW_SHOWMINIMIZED);

                var myServer = new WebServer(SendResponse, "http://localhost:8080/");
                myServer.Run();
                Console.WriteLine("App em Execução. Para encerrar, feche essa janela.");

                var path = Environment.CurrentDirectory + @"\elginAppWindows.exe";
                Process a = new Process();
                a.StartInfo.FileName = path;
                a.Start();

                Console.ReadKey();
                myServer.Stop();
            }

            catch (Exception e)
            {
                // Reached on any exception in the try block; the executable is started here too.
                Console.WriteLine("App já em execução.");

                var path = Environment.CurrentDirectory + @"\elginAppWindows.exe";
                Process a = new Process();
                a.StartInfo.FileName = path;
                a.Start();
            }



        }


        public static string SendResponse(HttpListenerRequest request)
        {
            
        
            var fileName = request.Url.LocalPath;

            // Drops the leading slash, so "/data/a.json" becomes "data/a.json", which GetFullPath
            // resolves against the current directory.
            fileName = fileName.Substring(1, fileName.Length - 1);
         

            var path = Path.GetFullPath(fileName.Replace('\\', '/'));
            // The trailing separator rejects the directory itself and siblings sharing its name as
            // a prefix; ".." segments are already resolved.
            if (!path.StartsWith(Environment.CurrentDirectory + Path.DirectorySeparatorChar))
            {
                throw new UnauthorizedAccessException(path);
            }
            using (var sr = new StreamReader(path, System.Text.Encoding.UTF8))
            {
                StringBuilder sb = new StringBuilder();

                while (!sr.EndOfStream)
                {
                   
                    // ReadLine strips each line ending and Environment.NewLine replaces it, so a
                    // non-empty file always comes back ending in one.
                    sb.Append(sr.ReadLine());
                    sb.Append(Environment.NewLine);
                }          

                
                return sb.ToString();
            }
        }


    }
}
