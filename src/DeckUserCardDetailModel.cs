using System;
using System.Collections.Generic;

/// <summary>The detail of one of the player's cards for the soul board screen: its status breakdown and limit break data.</summary>
public class DeckUserCardDetailModel : BaseModel
{
	public static string URL = "ajax/deck/usercarddetail";

	public Param result = new Param();

	/// <summary>The card's status split into base, level and bonus parts.</summary>
	[Serializable]
	public class CardDetail
	{
		public string ucId = "0";
		public int level;
		public int levelMax;
		public int exp;
		public int expNext;
		public int hp;
		public int sp;
		public int atk;
		public int def;
		public int hit;
		public int agi;
		public int addHp;
		public int addSp;
		public int addAtk;
		public int addDef;
		public int addHit;
		public int addAgi;
	}

	[Serializable]
	public class Param
	{
		public CardDetail cardDetail = new CardDetail();
		public List<DeckExceedModel.ExceedAddParam> exceedAddParams = new List<DeckExceedModel.ExceedAddParam>();
		public List<DeckExceedModel.ExceedCost> exceedCosts = new List<DeckExceedModel.ExceedCost>();
		public int allSkillOpenItemId;
		public string allSkillOpenItemHelpUrl = string.Empty;
		public bool canUseAllSkillOpenItem;
		public bool isAllSkillsOpen;
		public bool canLvMaxWithoutAwake;
		public bool canGetRainbowTicket;
	}
}
