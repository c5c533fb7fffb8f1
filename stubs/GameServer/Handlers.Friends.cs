// Stand-in for the game's server: friends (follows, followers, search) and the messages between players.
using System;
using System.Collections.Generic;
using System.Linq;
using App.Network;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public static partial class Handlers
	{
		/// <summary>Players or messages on one page of a friend list.</summary>
		const int FriendPageSize = 10;
		/// <summary>Players a level search finds are this many levels from the player's, at most.</summary>
		const int SearchLevelRange = 5;

		static void RegisterFriends(Server server, PlayerState state)
		{
			JObject Friends() { return (JObject)state.Data["friends"]; }
			Func<string, List<int>> ids = key => Friends()[key].Select(x => (int)x).ToList();
			Func<int> me = () => (int)state.Data["user"]["id"];
			// a signed-in player's lists change with the other's follow, unfollow and remove
			Func<int, JObject> theirs = id => (JObject)state.SignedIn.FirstOrDefault(d => (int)d["user"]["id"] == id)?["friends"];
			Action<JObject, string, int> drop = (friends, key, id) => { if (friends != null) friends[key] = new JArray(friends[key].Where(x => (int)x != id)); };

			server.Handle(FriendTopModel.URL, request =>
			{
				var reply = new FriendTopModel();
				int max = (int)state.Data["status"]["maxFollow"];
				reply.result.followNum = ids("follows").Count;
				reply.result.followMaxNum = max;
				reply.result.followerNum = ids("followers").Count;
				reply.result.followerMaxNum = max;
				reply.result.sortEnable = (int)Friends()["sortEnable"];
				return reply;
			});

			server.Handle("ajax/friend/followlist", request => FriendPage(state, request, p => ids("follows").Contains(p)));
			server.Handle("ajax/friend/followerlist", request => FriendPage(state, request, p => ids("followers").Contains(p)));
			Func<int, bool> messaged = p => ids("follows").Contains(p) || ids("followers").Contains(p);
			Func<Request, Func<int, bool>> named = request =>
			{
				string name = (request.Param<UI_Friend.ListPost>().name ?? string.Empty).Trim();
				return p => Player(state, p)["name"].ToString().IndexOf(name, StringComparison.OrdinalIgnoreCase) >= 0;
			};
			server.Handle("ajax/friend/messagelist", request => FriendPage(state, request, messaged));
			server.Handle("ajax/friend/searchbyname", request => FriendPage(state, request, named(request)));
			// the community's search: the players of the message list with that name
			server.Handle("ajax/korea/communitysearchfriend", request => FriendPage(state, request, p => messaged(p) && named(request)(p)));
			server.Handle("ajax/friend/searchbylevel", request =>
			{
				int level = request.Param<UI_Friend.ListPost>().level;
				return FriendPage(state, request, p => Math.Abs((int)Player(state, p)["level"] - level) <= SearchLevelRange);
			});

			server.Handle(FriendFollowModel.URL, request =>
			{
				int id = request.Param<FriendFollowSendParam>().friendUserId;
				var reply = new FriendFollowModel();
				if (id == me()) reply.Error = Error.ERR_FRIEND_FOLLOW_ME;
				else if (ids("follows").Contains(id)) reply.Error = Error.ERR_FRIEND_FOLLOW_ALREADY;
				else if (ids("follows").Count >= (int)state.Data["status"]["maxFollow"]) reply.Error = Error.ERR_FRIEND_FOLLOW_MAX;
				else if (Player(state, id) == null) reply.Error = Error.ERR_USER_CODE_NOT_FOUND;
				else
				{
					((JArray)Friends()["follows"]).Add(id);
					((JArray)theirs(id)?["followers"])?.Add(me());
				}
				return reply;
			});
			server.Handle(FriendUnfollowModel.URL, request =>
			{
				int id = request.Param<FriendUnfollowSendParam>().friendUserId;
				drop(Friends(), "follows", id);
				drop(theirs(id), "followers", me());
				return new FriendUnfollowModel();
			});
			server.Handle(FriendDeleteFollowModel.URL, request =>
			{
				int id = request.Param<FriendDeleteFollowSendParam>().friendUserId;
				drop(Friends(), "followers", id);
				drop(theirs(id), "follows", me());
				return new FriendDeleteFollowModel();
			});

			server.Handle("ajax/friend/sendmessage", request =>
			{
				var send = request.Param<UI_Friend.MessagePost>();
				var reply = new FriendModel();
				if (string.IsNullOrEmpty(send.message) || send.friendUserIdList.Any(id => Player(state, id) == null))
				{
					reply.Error = Error.ERR_FRIEND_MESSAGE_DETAIL_LIST_DB_ERROR;
					return reply;
				}
				foreach (int id in send.friendUserIdList)
					((JArray)Friends()["messages"]).Add(new JObject { ["from"] = me(), ["to"] = id, ["message"] = send.message, ["createdAt"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm") });
				return reply;
			});
			// the messages between the player and a friend, newest first
			server.Handle("ajax/friend/messagedetaillist", request =>
			{
				var send = request.Param<UI_Friend.MessageDetailPost>();
				var talk = Friends()["messages"].Where(m => ((int)m["from"] == me() && (int)m["to"] == send.friendUserId) || ((int)m["from"] == send.friendUserId && (int)m["to"] == me())).Reverse().ToList();
				var reply = new MessageModel();
				reply.result.pageNumMax = (talk.Count + FriendPageSize - 1) / FriendPageSize;
				foreach (var m in talk.Skip(send.page * FriendPageSize).Take(FriendPageSize))
				{
					var from = (int)m["from"] == me() ? (JObject)state.Data["user"] : Player(state, (int)m["from"]);
					reply.result.messageInfoList.Add(new MessageInfo { userId = (int)from["id"], name = (string)from["name"], level = (int)from["level"], message = (string)m["message"], createdAt = (string)m["createdAt"] });
				}
				return reply;
			});
		}

		static JObject Player(PlayerState state, int id)
		{
			return Players(state).FirstOrDefault(p => (int)p["id"] == id);
		}

		/// <summary>The other players: the seed's and the server's signed-in ones.</summary>
		static IEnumerable<JObject> Players(PlayerState state)
		{
			return state.Data["friends"]["players"].Cast<JObject>().Concat(state.SignedIn.Where(d => d != state.Data).Select(d => (JObject)d["user"]));
		}

		/// <summary>A page of the other players that pass the filter, with the player's relation to each.</summary>
		static FriendModel FriendPage(PlayerState state, Request request, Func<int, bool> filter)
		{
			var friends = state.Data["friends"];
			int page = request.Param<UI_Friend.ListPost>().page;
			var found = Players(state).Where(p => filter((int)p["id"])).ToList();
			var reply = new FriendModel();
			reply.result.page = page;
			reply.result.maxPage = (found.Count + FriendPageSize - 1) / FriendPageSize;
			foreach (var p in found.Skip(page * FriendPageSize).Take(FriendPageSize))
			{
				int id = (int)p["id"];
				reply.result.friends.Add(new FriendInfo
				{
					userInfo = p.ToObject<UserInfoModel.Param>(),
					userStatus = new UserStatusModel.Param { level = (int)p["level"] },
					following = friends["follows"].Any(x => (int)x == id),
					follower = friends["followers"].Any(x => (int)x == id),
				});
			}
			return reply;
		}
	}
}
