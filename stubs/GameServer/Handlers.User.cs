// Stand-in for the game's server: sign-in and the player's own data.
using App.Network;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public static partial class Handlers
	{
		/// <summary>Longest name the server takes.</summary>
		const int NameLengthMax = 10;

		static void RegisterUser(Server server, PlayerState state)
		{
			server.Handle(RegistAuthGameCenterModel.URL, request =>
			{
				var send = request.Param<RegistAuthGameCenterModelSendParam>();
				var reply = new RegistAuthGameCenterModel();
				if (string.IsNullOrEmpty(send.playerId))
				{
					reply.Error = Error.ERR_CONNECT_FAILED;
					return reply;
				}
				request.ReplyToken = "session-" + send.playerId;
				state.Account = request.ReplyToken;
				state.Data["account"] = send.playerId;
				reply.tutorial = (int)state.Data["tutorial"];
				FillDeckData(reply.result, state);
				reply.result.userInfo = state.Data["user"].ToObject<UserInfoModel.Param>();
				reply.result.userStatus = state.Data["status"].ToObject<UserStatusModel.Param>();
				reply.result.tutorialPresent = state.Data["tutorialPresent"].ToObject<TutorialPresentModel.Param>();
				return reply;
			});

			server.Handle(UserUpdateNameModel.URL, request =>
			{
				string name = Unescaped(request.Param<UserUpdateNameSendParam>().name).Trim();
				var reply = new UserUpdateNameModel();
				if (name.Length == 0 || name.Length > NameLengthMax)
				{
					reply.Error = Error.ERR_USER_CHANGE_NAME;
					return reply;
				}
				var user = (JObject)state.Data["user"];
				user["name"] = name;
				if ((int)user["isModifiedName"] == 0)
				{
					user["isModifiedName"] = 1;
					// the first name earns the tutorial present
					state.Data["tutorialPresent"]["updateUserName"] = 1;
				}
				FillDeckData(reply.result, state);
				reply.result.userInfo = user.ToObject<UserInfoModel.Param>();
				reply.result.tutorialPresent = state.Data["tutorialPresent"].ToObject<TutorialPresentModel.Param>();
				return reply;
			});

			server.Handle(TutorialPresentRequestModel.URL, request =>
			{
				// each present that is ready (1) is taken (2)
				var presents = (JObject)state.Data["tutorialPresent"];
				foreach (JProperty present in presents.Properties())
				{
					if ((int)present.Value == 1)
					{
						present.Value = 2;
					}
				}
				return new TutorialPresentModel { result = presents.ToObject<TutorialPresentModel.Param>() };
			});

			server.Handle(DeckAllListModel.URL, request =>
			{
				var reply = new DeckAllListModel();
				FillDeckData(reply.result, state);
				return reply;
			});
		}

		/// <summary>The text that a name sent through the game's JsonEscape.escape encodes (\uXXXX, \/).</summary>
		static string Unescaped(string name)
		{
			return JsonConvert.DeserializeObject<string>("\"" + name + "\"");
		}

		/// <summary>The player's decks, cards, weapons, accessories, items and battle cores.</summary>
		static void FillDeckData(DeckAllListModel.Param result, PlayerState state)
		{
			result.decks = state.Data["decks"].ToObject<System.Collections.Generic.List<DeckModel.Param>>();
			result.cards = state.Data["cards"].ToObject<System.Collections.Generic.List<CardModel.Param>>();
			result.weapons = state.Data["weapons"].ToObject<System.Collections.Generic.List<WeaponModel.Param>>();
			result.accessories = state.Data["accessories"].ToObject<System.Collections.Generic.List<AccessoryModel.Param>>();
			result.items = state.Data["items"].ToObject<System.Collections.Generic.List<ItemModel.Param>>();
			result.fragments = Fragments(state).ToObject<System.Collections.Generic.List<ExBoardModel.Param>>();
		}
	}
}
