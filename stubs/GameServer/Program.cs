// Stands in for the game server: the console program around GameServer.Server.
// dotnet run --project stubs/GameServer -- [--port N] [--data server-data.json]
// Commands on standard input: alert <text> (push to every client), week (close the weekly ranking
// and mail its rewards), quit.
using System;
using System.Threading;

namespace GameServer
{
	public static class Program
	{
		public static void Main(string[] args)
		{
			int port = 7480;
			string data = null;
			for (int i = 0; i + 1 < args.Length; i++)
			{
				if (args[i] == "--port") port = int.Parse(args[++i]);
				else if (args[i] == "--data") data = args[++i];
			}
			Server server = new Server(data) { Verbose = true };
			int bound = server.Start(port);
			Console.WriteLine("GameServer (stand-in) listening on 127.0.0.1:" + bound);
			Console.WriteLine("commands: alert <text> | week | quit");
			string line;
			while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
			{
				if (line.StartsWith("alert ")) server.Push(line.Substring(6));
				else if (line.Trim() == "week") server.CloseWeek();
			}
			// Without an input (started in the background) the server runs until it is stopped.
			if (line == null) Thread.Sleep(Timeout.Infinite);
			server.Stop();
		}
	}
}
