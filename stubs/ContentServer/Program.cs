// Small working replacement of the content server: command line start.
// dotnet run --project stubs/ContentServer -- --port 8765 --data <folder>   (port 0 = a free loopback port)
using System;
using System.Threading;

namespace ContentServer
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			int port = 0;
			string data = null;
			for (int i = 0; i + 1 < args.Length; i += 2)
			{
				if (args[i] == "--port")
					port = int.Parse(args[i + 1]);
				else if (args[i] == "--data")
					data = args[i + 1];
			}
			if (data == null || args.Length % 2 != 0)
			{
				Console.Error.WriteLine("usage: ContentServer --data <folder> [--port <port, 0 = free port>]");
				return 2;
			}
			var server = new Server(data, port);
			server.Start();
			Console.WriteLine("ContentServer listening on " + server.BaseUrl + " data " + server.DataFolder);
			Console.WriteLine("urlToGetInfo=" + server.InfoUrl);
			Console.WriteLine("urlToGetPing=" + server.PingUrl);
			Console.WriteLine("urlToRegisterDevice=" + server.RegisterUrl);
			var done = new ManualResetEvent(false);
			Console.CancelKeyPress += (sender, e) => { e.Cancel = true; done.Set(); };
			done.WaitOne();
			server.Stop();
			return 0;
		}
	}
}
