// Stand-in for the game's account web service: runs AccountService on 127.0.0.1:<port>
// until the process is killed or its stdin closes.
using System;
using System.IO;
using System.Threading;

namespace AccountServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port;
            if (args.Length < 1 || !int.TryParse(args[0], out port) || port < 1 || port > 65535)
            {
                Console.Error.WriteLine("usage: AccountServer <port>");
                return 2;
            }

            var service = new AccountService();
            service.Start(port);
            Console.WriteLine("AccountServer listening on http://127.0.0.1:" + port + "/");

            var done = new ManualResetEventSlim();
            // A closed stdin ends the server, but not when stdin is /dev/null (e.g. started with '&'),
            // which would end it at once.
            if (!StdinIsDevNull())
            {
                var watcher = new Thread(() =>
                {
                    while (Console.In.ReadLine() != null) { }
                    done.Set();
                });
                watcher.IsBackground = true;
                watcher.Start();
            }
            done.Wait();

            service.Stop();
            return 0;
        }

        static bool StdinIsDevNull()
        {
            try
            {
                return new FileInfo("/proc/self/fd/0").LinkTarget == "/dev/null";
            }
            catch
            {
                return false;
            }
        }
    }
}
