/*
 * Holds home-screen icon data: an unread count, one image entry per icon with a size defaulting to
 * 128 by 128, an inn weapon shop name and slot status.
 */
using System;
using System.Collections.Generic;

// ホーム画面アイコンバルーン数値, LoginKrよりうつした
public class HomeIconBalloonModel : BaseModel
{
	public enum Place
	{
		Quest = 0,
		Town,
		Inn,
		Portal,
		Gacha,
		Shop,
		/// <summary>
		/// Max equals 6, the count of places listed above it.
		/// </summary>
		Max,
	}

	public static string URL = "ajax/korea/homeicon";

	public HomeIconBalloonModel.Param result = new Param();

	[System.Serializable]
	public class Param
	{
		public int noReadNum;
		public List<HomeIconParam> homeIconParamList = new List<HomeIconParam>();
		public string innWeaponShopName = string.Empty;
		public LoginSlotDataKr slotStatus = new LoginSlotDataKr();
	}

	public class HomeIconParam
	{
		public string img;
		public int place;
		public int width = 128;
		public int height = 128;
	}
}
