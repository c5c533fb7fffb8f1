using System;
using UnityEngine;

/// <summary>
/// Share house (second version): the server requests that its invite, visitor and renovation
/// screens share. Each request shows the error dialog itself; callers only get a result on success
/// (RequestInvite, RequestInviteBoost and RequestVisitorList report null on failure so that waiting
/// callers resume).
/// </summary>
public class UI_ShareHouse2 : MonoBehaviour
{
	/// <summary>
	/// Visitors that can be invited, with the invite costs and wait times.
	/// </summary>
	public static void RequestVisitorList(ShareHouseInviteInfoModel.SendParam post, Action<ShareHouseInviteInfoModel.Param> onComplete)
	{
		Singleton<NetworkManager>.I.Request<ShareHouseInviteInfoModel.SendParam, ShareHouseInviteInfoModel>(ShareHouseInviteInfoModel.URL, post, (ShareHouseInviteInfoModel ret) =>
		{
			if (ret.Error != App.Network.Error.None)
			{
				Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.OK, ret.Error, null);
				Util.SafeInvoke(onComplete, (ShareHouseInviteInfoModel.Param)null);
				return;
			}
			Util.SafeInvoke(onComplete, ret.result);
		});
	}

	/// <summary>
	/// Invites a visitor (random, premium or a chosen one).
	/// </summary>
	public static void RequestInvite(ShareHouseInviteModel.SendParam post, Action<ShareHouseInviteModel.Param> onComplete)
	{
		Singleton<UIManager>.I.CommonUI.FrontalCollider = true;
		Singleton<NetworkManager>.I.Request<ShareHouseInviteModel.SendParam, ShareHouseInviteModel>(ShareHouseInviteModel.URL, post, (ShareHouseInviteModel ret) =>
		{
			Singleton<UIManager>.I.CommonUI.FrontalCollider = false;
			if (ret.Error != App.Network.Error.None)
			{
				Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.OK, ret.Error, null);
				Util.SafeInvoke(onComplete, (ShareHouseInviteModel.Param)null);
				return;
			}
			Util.SafeInvoke(onComplete, ret.result);
		});
	}

	/// <summary>
	/// Pays to end the wait before the next invite.
	/// </summary>
	public static void RequestInviteBoost(ShareHouseInviteBoostModel.SendParam post, Action<ShareHouseInviteBoostModel> onComplete)
	{
		Singleton<UIManager>.I.CommonUI.FrontalCollider = true;
		Singleton<NetworkManager>.I.Request<ShareHouseInviteBoostModel.SendParam, ShareHouseInviteBoostModel>(ShareHouseInviteBoostModel.URL, post, (ShareHouseInviteBoostModel ret) =>
		{
			Singleton<UIManager>.I.CommonUI.FrontalCollider = false;
			if (ret.Error != App.Network.Error.None)
			{
				Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.OK, ret.Error, null);
				Util.SafeInvoke(onComplete, (ShareHouseInviteBoostModel)null);
				return;
			}
			Util.SafeInvoke(onComplete, ret);
		});
	}

	/// <summary>
	/// Buys a renovation item (wall, furniture or floor).
	/// </summary>
	public static void RequestBuyRenobationItem(ShareHouseBuyRenovationItemModel.SendParam post, Action onComplete)
	{
		Singleton<UIManager>.I.CommonUI.FrontalCollider = true;
		Singleton<NetworkManager>.I.Request<ShareHouseBuyRenovationItemModel.SendParam, ShareHouseBuyRenovationItemModel>(ShareHouseBuyRenovationItemModel.URL, post, (ShareHouseBuyRenovationItemModel ret) =>
		{
			Singleton<UIManager>.I.CommonUI.FrontalCollider = false;
			if (ret.Error != App.Network.Error.None)
			{
				Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.OK, ret.Error, null);
				return;
			}
			Util.SafeInvoke(onComplete);
		});
	}

	/// <summary>
	/// Puts the chosen renovation items in place.
	/// </summary>
	public static void RequestSetRenobationItem(ShareHouseRenovationModel.SendParam post, Action onComplete)
	{
		Singleton<UIManager>.I.CommonUI.FrontalCollider = true;
		Singleton<NetworkManager>.I.Request<ShareHouseRenovationModel.SendParam, ShareHouseRenovationModel>(ShareHouseRenovationModel.URL, post, (ShareHouseRenovationModel ret) =>
		{
			Singleton<UIManager>.I.CommonUI.FrontalCollider = false;
			if (ret.Error != App.Network.Error.None)
			{
				Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.OK, ret.Error, null);
				return;
			}
			Util.SafeInvoke(onComplete);
		});
	}
}
