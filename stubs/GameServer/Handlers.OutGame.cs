// Stand-in for the game's server: the start (service status, asset versions, home icons, default weapons,
// the inn's banners), serial codes, the birthday, the profile comment, the town option, the opinion box, the news and
// the news page's logs.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using App.Network;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public static partial class Handlers
	{
		const string SerialDateFormat = "yyyy-MM-dd HH:mm:ss";

		static void RegisterOutGame(Server server, PlayerState state)
		{
			// the service is running and open to new players
			server.Handle(KoreaStatusModel.URL, request => new KoreaStatusModel());
			// every asset ships with the game: there is no bundle to download
			server.Handle(AssetBundleVersionModel.URL, request => new AssetBundleVersionModel { assetVersion = new List<BaseModel.AssetVersionInfo>() });
			// no home icon or weapon shop is on offer; the hourly login slot's state
			server.Handle(HomeIconBalloonModel.URL, request => new HomeIconBalloonModel { result = { slotStatus = LoginSlotStatus(state) } });
			// the inn shows no banner; the units without a weapon of the player's hold the game's own default
			server.Handle(DeckInfoModel.URL, request => new DeckInfoModel());
			server.Handle(DefaultWeaponModel.URL, request => new DefaultWeaponModel());

			// whether kept buildings add their status: the player's flag, status and cards after it
			server.Handle(TownChangeAddStatusModel.URL, request =>
			{
				int add = request.Param<TownChangeAddStatusModel.Post>().isAddStatusKeepBuilding;
				state.Data["user"]["isAddStatusKeepBuilding"] = add;
				var reply = new TownChangeAddStatusModel();
				reply.result.isAddStatusKeepBuilding = add;
				reply.result.userStatus = state.Data["status"].ToObject<UserStatusModel.Param>();
				reply.result.cards = state.Data["cards"].ToObject<List<CardModel.Param>>();
				return reply;
			});

			server.Handle(UserUpadateCommentModel.URL, request =>
			{
				var user = (JObject)state.Data["user"];
				user["comment"] = request.Param<UserUpadateCommentSendParam>().comment;
				return new UserUpadateCommentModel { result = user.ToObject<UserUpadateCommentModel.Param>() };
			});

			// what the player wrote in the opinion box, and the news page's opening times, kept for the server's staff
			server.Handle(OpinionPostModel.Request.URL, request =>
			{
				Log(state, "opinions", request.Body);
				return new OpinionPostModel { result = { success = 1 } };
			});
			server.Handle(NotificationOperationModel.URL, request =>
			{
				Log(state, "newsLog", request.Body);
				return new NotificationOperationModel();
			});

			server.Handle(SerialListModel.URL, request =>
			{
				var reply = new SerialListModel();
				foreach (JObject serial in state.Data["serials"])
				{
					var item = new SerialListModel.Serial { id = (int)serial["id"], name = (string)serial["name"] };
					item.endDate.date = (string)serial["endDate"];
					reply.result.serials.Add(item);
				}
				return reply;
			});

			server.Handle(SerialInputModel.Request.URL, request =>
			{
				var send = request.Param<SerialInputModel.Request>();
				string code = (send.code ?? string.Empty).Trim();
				var reply = new SerialInputModel();
				JObject serial = null;
				foreach (JObject s in state.Data["serials"]) if ((int)s["id"] == send.id) serial = s;
				if (serial == null) { reply.Error = Error.ERR_SERIAL_EMPTY_ID; return reply; }
				if (code.Length == 0) { reply.Error = Error.ERR_SERIAL_EMPTY_CODE; return reply; }
				if (DateTime.ParseExact((string)serial["endDate"], SerialDateFormat, CultureInfo.InvariantCulture) < DateTime.Now)
				{
					reply.Error = Error.ERR_SERIAL_NOT_INPUT_PERIOD;
					return reply;
				}
				if (!((JArray)serial["codes"]).Values<string>().Contains(code)) { reply.Error = Error.ERR_SERIAL_CODE_IS_INVALID; return reply; }
				var used = (JArray)serial["used"];
				if (used.Values<string>().Contains(code)) { reply.Error = Error.ERR_SERIAL_CODE_IS_ALREADY_USED; return reply; }

				// the code is spent and its reward waits among the presents
				used.Add(code);
				AddPresent(state, (JObject)serial["reward"], (string)serial["name"]);
				reply.result.message = (string)serial["message"];
				return reply;
			});

			server.Handle(UserBirthdayModel.URL, request =>
			{
				var send = request.Param<UserRegisterBirthdaySendParam>();
				var reply = new UserBirthdayModel();
				if (!int.TryParse(send.year, out int year) || !int.TryParse(send.month, out int month) || !int.TryParse(send.day, out int day)
					|| year < 1 || month < 1 || month > 12 || day < 1 || day > DateTime.DaysInMonth(year, month))
				{
					reply.Error = Error.ERR_WCAT_INVALID_WORD;
					return reply;
				}
				var user = (JObject)state.Data["user"];
				user["birthday"] = string.Format("{0:D4}-{1:D2}-{2:D2}", year, month, day);
				reply.result = user.ToObject<UserInfoModel.Param>();
				return reply;
			});

			server.Handle(NotificationImportantNewsModel.URL, request => new NotificationImportantNewsModel { result = state.Data["news"].ToObject<NotificationImportantNewsModel.Param>() });
		}

		/// <summary>Adds what the game reported to a list of the player's data.</summary>
		static void Log(PlayerState state, string key, JObject entry)
		{
			if (!(state.Data[key] is JArray log)) state.Data[key] = log = new JArray();
			log.Add(entry ?? new JObject());
		}
	}
}
