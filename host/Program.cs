using System;

namespace Host
{
	/// <summary>
	/// Starts the game server stand-in (unless GAME_SERVER_URL points at one), then the game, and reads typed
	/// commands from standard input: click NAME, type NAME TEXT, wait N, screen, get NAME Type.member,
	/// echo TEXT, quit.
	/// </summary>
	public static class Program
	{
		public static int Main(string[] args)
		{
			using (var server = ServerProcess.StartIfNeeded())
			{
				var game = new Commands(Console.Out);
				game.Start();
				string line;
				while ((line = Console.In.ReadLine()) != null)
				{
					if (!game.Execute(line)) break;
				}
			}
			return 0;
		}
	}
}
