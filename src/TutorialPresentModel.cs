/*
 * Tracks the first-time rewards tied to five tutorial steps. The result keeps one int per step,
 * where 1 means claimable and 2 means received. CanGetPresent and HasGetPresent map a TutorialType
 * onto its field and test for 1 or 2, and Set writes that field the same way. tutorialTypeDataList
 * pairs each step with an image name.
 */
using System.Collections.Generic;

// 街(初回アクセス報酬受け取り)取得　2015/01/13
public class TutorialPresentModel : BaseModel {

	/// <summary>
	/// One entry per step, with weapon listed before character and MAX excluded.
	/// </summary>
	public static List<TutorialTypeData> tutorialTypeDataList = new List<TutorialTypeData>()
	{
		new TutorialTypeData(TutorialType.UPDATE_USERNAME_AFTER,"name"),
		new TutorialTypeData(TutorialType.SOUL_BOARD_AFTER,"levelup"),
		new TutorialTypeData(TutorialType.WEAPON_GACHA_AFTER,"weapon"),
		new TutorialTypeData(TutorialType.CHARA_GACHA_AFTER,"character"),
		new TutorialTypeData(TutorialType.BUILD_COMPLETE,"building"),
	};

	public class TutorialTypeData {
		public TutorialTypeData(TutorialType tutorialType, string imgName) {
			this.tutorialType = tutorialType;
			this.imgName = imgName;
		}
		/// <summary>
		/// Set only by the constructor.
		/// </summary>
		public TutorialType tutorialType { get; private set; }
		public string imgName { get; private set; }
	}

	public Param result = new Param();

	[System.Serializable]
	public class Param {
		public int updateUserName;
		public int soulBoard;
		public int weaponGacha;
		public int charaGacha;
		public int cityComplete;

		/// <summary>
		/// True only when every field is 0; any step at 1 or 2 makes it false.
		/// </summary>
		public bool IsEmpty() {
			return (updateUserName == 0) && (soulBoard == 0) && (weaponGacha == 0) && (charaGacha == 0) && (cityComplete == 0);
		}

		/// <summary>
		/// Returns on the first step at 1; for example, soulBoard 1 with the rest 0 gives true.
		/// </summary>
		public bool CanGetPresentEitherOne() {
			return CanGetPresent(TutorialType.UPDATE_USERNAME_AFTER)
			    || CanGetPresent(TutorialType.SOUL_BOARD_AFTER)
			    || CanGetPresent(TutorialType.CHARA_GACHA_AFTER)
			    || CanGetPresent(TutorialType.WEAPON_GACHA_AFTER)
				|| CanGetPresent(TutorialType.BUILD_COMPLETE);
		}

		public bool CanGetPresent(TutorialType type)
		{
			switch (type)
			{
			case TutorialType.UPDATE_USERNAME_AFTER:
				return (updateUserName == 1);
			case TutorialType.SOUL_BOARD_AFTER:
				return (soulBoard == 1);
			case TutorialType.CHARA_GACHA_AFTER:
				return (charaGacha == 1);
			case TutorialType.WEAPON_GACHA_AFTER:
				return (weaponGacha == 1);
			case TutorialType.BUILD_COMPLETE:
				return (cityComplete == 1);
			}

			// Any other type, including MAX or an undefined cast value, falls back to
			// updateUserName.
			return (updateUserName == 1);
		}

		public bool HasGetPresent(TutorialType type)
		{
			switch (type)
			{
			case TutorialType.UPDATE_USERNAME_AFTER:
				return (updateUserName == 2);
			case TutorialType.SOUL_BOARD_AFTER:
				return (soulBoard == 2);
			case TutorialType.CHARA_GACHA_AFTER:
				return (charaGacha == 2);
			case TutorialType.WEAPON_GACHA_AFTER:
				return (weaponGacha == 2);
			case TutorialType.BUILD_COMPLETE:
				return (cityComplete == 2);
			}

			// The same fallback to updateUserName as in CanGetPresent.
			return (updateUserName == 2);
		}

		public void Set(TutorialType type, int value)
		{
			switch (type)
			{
			case TutorialType.UPDATE_USERNAME_AFTER:
				updateUserName = value;
				break;
			case TutorialType.SOUL_BOARD_AFTER:
				soulBoard = value;
				break;
			case TutorialType.CHARA_GACHA_AFTER:
				charaGacha = value;
				break;
			case TutorialType.WEAPON_GACHA_AFTER:
				weaponGacha = value;
				break;
			case TutorialType.BUILD_COMPLETE:
				cityComplete = value;
				break;

			// MAX and unlisted values overwrite updateUserName, so Set with MAX changes the name
			// step's state.
			default:
				updateUserName = value;
				break;
			}
		}
	}



	/// <summary>Step states kept by Param.Set: 2 means the reward was received.</summary>
	public static class RECEIVE_STATUS {
		public const int RECEIVED = 2;
	}

	public enum TutorialType {
		/// <summary>
		/// 名前をつける(ロリショタ作成)
		/// </summary>
		UPDATE_USERNAME_AFTER	= 1,

		/// <summary>
		/// 絆システムの初回分
		/// </summary>
		SOUL_BOARD_AFTER		= 2,

		/// <summary>
		/// ウェポンガチャの初回
		/// </summary>
		WEAPON_GACHA_AFTER		= 3,

		/// <summary>
		/// サポートガチャの初回
		/// </summary>
		CHARA_GACHA_AFTER		= 4,

		/// <summary>
		/// 街が完成した時のプレゼント
		/// </summary>
		BUILD_COMPLETE			= 5,

		/// <summary>
		/// A count marker, not a step; no switch here handles it by name.
		/// </summary>
		MAX						= 6,	//最大数
	}
}
