/// <summary>
/// Shortcuts to a page of an out-game scene: the scene is changed to, and the page it should open on is
/// kept until the scene takes it.
/// </summary>
public static class SceneUtil
{
	/// <summary>Pages of the gacha scene that a shortcut can ask for.</summary>
	public enum GachaPage
	{
		Top,
		WeaponGacha,
		ItemShop,
		Purchase,
		TicketList,
		RevivalList,
	}

	private static GachaPage s_RequestedGachaPage = GachaPage.Top;

	/// <summary>The page the gacha scene was asked to open on; the request is used up.</summary>
	public static GachaPage TakeRequestedGachaPage()
	{
		GachaPage page = s_RequestedGachaPage;
		s_RequestedGachaPage = GachaPage.Top;
		return page;
	}

	public static void GotoWeaponGacha()
	{
		GotoGacha(GachaPage.WeaponGacha);
	}

	public static void GotoGachaAndOpenItem()
	{
		GotoGacha(GachaPage.ItemShop);
	}

	public static void GotoGachaAndOpenPurchase()
	{
		GotoGacha(GachaPage.Purchase);
	}

	public static void GotoTicketList()
	{
		GotoGacha(GachaPage.TicketList);
	}

	public static void GotoRevivalList()
	{
		GotoGacha(GachaPage.RevivalList);
	}

	private static void GotoGacha(GachaPage page)
	{
		s_RequestedGachaPage = page;
		SceneManager.ChangeOutGame(OutGameManager.Scene.Gacha);
	}
}
