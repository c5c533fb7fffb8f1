// Stand-in for the game's server: answers the game's requests on 127.0.0.1 and relays co-op packets.
// Port: first argument, else the environment variable GAME_SERVER_PORT, else 8080.
using System;
using System.Threading;

namespace GameServer
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			int port = 8080;
			string text = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("GAME_SERVER_PORT");
			if (!string.IsNullOrEmpty(text) && !int.TryParse(text, out port))
			{
				Console.Error.WriteLine("usage: GameServer [port]");
				return 2;
			}
			var server = new Server(port, PlayerState.Load());
			server.Start();
			Console.WriteLine("listening on http://127.0.0.1:" + port + "/");
			// runs until stopped (or until standard input closes when started with --stdin)
			// with --stdin, a line "state KEY" prints that part of the player state on one line
			if (Array.IndexOf(args, "--stdin") >= 0) { string line; while ((line = Console.In.ReadLine()) != null) if (line.StartsWith("state ")) Console.WriteLine(server.State(line.Substring(6))); }
			else Thread.Sleep(Timeout.Infinite);
			server.Stop();
			return 0;
		}
	}
}
