// Stand-in for the game's server: the looks a player changes: a unit's costume (a style up to its job
// level), a weapon's appearance (one of its appearance slots) and a placed building's model (one of its models).
using System.Linq;
using App.Network;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public static partial class Handlers
	{
		static void RegisterLooks(Server server, PlayerState state)
		{
			server.Handle(ChangeStyleModel.URL, request =>
			{
				var send = request.Param<ChangeStyleModel.SendParam>();
				var card = Card(state, send.ucId);
				var job = card?["advancedJobInfo"] as JObject;
				var reply = new ChangeStyleModel();
				if (job == null || send.styleLevel < 0 || send.styleLevel > (int)job["level"])
				{
					reply.Error = Error.ERR_CONNECT_FAILED;
					return reply;
				}
				job["styleLevel"] = send.styleLevel;
				reply.result.card = card.ToObject<CardModel.Param>();
				return reply;
			});

			server.Handle(UpdateWeaponAppearanceModel.URL, request =>
			{
				var send = request.Param<UpdateWeaponAppearanceSendParam>();
				var weapon = Weapon(state, send.uwId.ToString());
				var reply = new UpdateWeaponAppearanceModel();
				int first = weapon == null ? 0 : (int?)weapon["appearanceId"] ?? (int)weapon["weaponId"];
				// the slots are the last digit of the appearance id, up to the weapon's appearance count
				if (weapon == null || send.awId - send.awId % 10 != first - first % 10 || send.awId % 10 > ((int?)weapon["appearanceCnt"] ?? 0))
				{
					reply.Error = Error.ERR_CONNECT_FAILED;
					return reply;
				}
				weapon["appearanceId"] = send.awId;
				reply.result.weapon = weapon.ToObject<WeaponModel.Param>();
				return reply;
			});

			server.Handle(TownChangeModel.URL, request =>
			{
				var send = request.Param<TownChangeSendParam>();
				var built = BuiltBuilding(state, send.ubId);
				var reply = new TradeCompleteModel();
				if (built == null || !(built["models"] is JArray models) || !models.Any(m => (int)m["modelChangeNo"] == send.modelChangeNo))
				{
					reply.Error = Error.ERR_CONNECT_FAILED;
					return reply;
				}
				built["currentModelNo"] = send.modelChangeNo;
				reply.result.userStatus = state.Data["status"].ToObject<UserStatusModel.Param>();
				return reply;
			});
		}
	}
}
