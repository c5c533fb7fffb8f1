// Stand-in for the game's server: the request handlers, each answering from the request and the player state.
namespace GameServer
{
	public static class Handlers
	{
		public static void Register(Server server, PlayerState state)
		{
		}
	}
}
