// Stand-in for the game's server: the request handlers, each answering from the request and the player
// state. Each file of handlers adds a static Register... method; all of them run at start.
using System.Reflection;

namespace GameServer
{
	public static partial class Handlers
	{
		public static void Register(Server server, PlayerState state)
		{
			foreach (var m in typeof(Handlers).GetMethods(BindingFlags.Static | BindingFlags.NonPublic))
				if (m.Name.StartsWith("Register") && m.GetParameters().Length == 2) m.Invoke(null, new object[] { server, state });
		}
	}
}
