/*
 * Models a user's accessory: Param holds one accessory's master and user data, including four
 * numbered skill slots, and the outer class offers static helpers. The static passive-skill helper
 * builds a PassiveSkill from each slot whose type is PASSIVE and whose unlock level is within the
 * given level. The list version concatenates those results across accessories.
 * Param.GetPassiveSkillList applies the same rule with an extra skill-ID and target filter. Image
 * paths come from nameId by zero-padded formatting. A uaId equal to INVALID_UNIQUE_ID marks an
 * empty slot, which IsSame and the static skill helper skip.
 */
using System.Collections.Generic;
using System.Linq;

/**
 * アクセサリ情報
 */
public class AccessoryModel : BaseModel
{
    /// <summary>
    /// Sentinel for missing numeric values: Param defaults aId, every sCategoryN and the fifth and
    /// sixth skill values to it. GetPassiveSkillList requires a skill ID above it, so an ID of 0
    /// passes that check.
    /// </summary>
    public const int INVALID_ID = -1;

    /// <summary>
    /// uaId value meaning no user accessory; it is compared by string equality, so only the exact
    /// text "0" matches, not "00".
    /// </summary>
    public const string INVALID_UNIQUE_ID = "0";

    /** data */
    public AccessoryModel.Param result;

    //============================================================
    // public Methods.
    //============================================================

    public static string GetImagePath(int nameid)
    {
        // Pads nameid to eight digits: 123 gives "Accessory/Icon/acs_00000123.png". A negative id
        // keeps its minus sign before the padded digits, as in "acs_-00000005.png".
        return string.Format("Accessory/Icon/acs_{0:D8}.png", nameid);
    }

    public static string GetStoneImagePath(int nameid)
    {
        // Same eight-digit padding under the stone icon folder with an "stn_" prefix, so 7 gives
        // "stn_00000007.png".
        return string.Format("Event/RandomAccessory/Stone/Icon/stn_{0:D8}.png", nameid);
    }

    public static string GetThumbnailImagePath(int nameid)
    {
        // Thumbnail counterpart of GetImagePath; only the folder differs, and the file name keeps
        // the same "acs_" eight-digit form.
        return string.Format("Accessory/ThumbnailTextures/acs_{0:D8}.png", nameid);
    }

    public static string GetStoneThumbnailImagePath(int nameid)
    {
        // Thumbnail counterpart of GetStoneImagePath, sharing its "stn_" file name.
        return string.Format("Event/RandomAccessory/Stone/ThumbnailTextures/stn_{0:D8}.png", nameid);
    }

    /// <summary>
    /// アクセサリから発生するパッシブスキルリストを取得
    /// </summary>
    public static List<PassiveSkill> GetAccessoryPassiveSkillList(AccessoryModel.Param accessory, int advancedJobLevel)
    {
        // Always returns a new list, so callers may change it freely. It is empty when the
        // accessory is null, has the empty uaId, or has no qualifying slot.
        List<PassiveSkill> passiveSkillList = new List<PassiveSkill>();

        passiveSkillList.Clear();

        // Null and empty-slot accessories contribute nothing; without this guard, reading slot
        // fields of a null reference would throw.
        if (accessory != null && accessory.uaId != INVALID_UNIQUE_ID)
        {
            PassiveSkill passiveSkill = null;

            // A slot qualifies when its type is PASSIVE and its unlock level is at most
            // advancedJobLevel, so a slot unlocking at 2 is included for level 2 but not for level
            // 1. Unlike Param.GetPassiveSkillList, skill ID and target are not checked here.
            if (accessory.sType1 == (int)AccessorySkillType.PASSIVE &&
                accessory.sAdvancedJobLevel1 <= advancedJobLevel)
            {
                // The sixteen constructor arguments follow the same order for every slot; a field
                // added or reordered here must be changed in all four blocks and in
                // GetPassiveSkillList too.
                passiveSkill = new PassiveSkill(
                    accessory.sId1,
                    accessory.sCategory1,
                    accessory.sSubcategory1,
                    accessory.sName1,
                    accessory.sDesc1,
                    accessory.sPType1,
                    accessory.sNum11,
                    accessory.sNum21,
                    accessory.sNum31,
                    accessory.sNum41,
                    accessory.sNum51,
                    accessory.sNum61,
                    accessory.sAddInfo11,
                    accessory.sDType1,
                    accessory.sTarget1,
                    accessory.sAdvancedJobLevel1);

                passiveSkillList.Add(passiveSkill);
            }

            // Slots are checked independently from 1 to 4, so the list follows slot order and
            // skips gaps; for example, slots 1 and 3 qualifying give two entries.
            if (accessory.sType2 == (int)AccessorySkillType.PASSIVE &&
                accessory.sAdvancedJobLevel2 <= advancedJobLevel)
            {
                passiveSkill = new PassiveSkill(
                    accessory.sId2,
                    accessory.sCategory2,
                    accessory.sSubcategory2,
                    accessory.sName2,
                    accessory.sDesc2,
                    accessory.sPType2,
                    accessory.sNum12,
                    accessory.sNum22,
                    accessory.sNum32,
                    accessory.sNum42,
                    accessory.sNum52,
                    accessory.sNum62,
                    accessory.sAddInfo12,
                    accessory.sDType2,
                    accessory.sTarget2,
                    accessory.sAdvancedJobLevel2);

                passiveSkillList.Add(passiveSkill);
            }

            if (accessory.sType3 == (int)AccessorySkillType.PASSIVE &&
                accessory.sAdvancedJobLevel3 <= advancedJobLevel)
            {
                passiveSkill = new PassiveSkill(
                    accessory.sId3,
                    accessory.sCategory3,
                    accessory.sSubcategory3,
                    accessory.sName3,
                    accessory.sDesc3,
                    accessory.sPType3,
                    accessory.sNum13,
                    accessory.sNum23,
                    accessory.sNum33,
                    accessory.sNum43,
                    accessory.sNum53,
                    accessory.sNum63,
                    accessory.sAddInfo13,
                    accessory.sDType3,
                    accessory.sTarget3,
                    accessory.sAdvancedJobLevel3);

                passiveSkillList.Add(passiveSkill);
            }

            if (accessory.sType4 == (int)AccessorySkillType.PASSIVE &&
                accessory.sAdvancedJobLevel4 <= advancedJobLevel)
            {
                passiveSkill = new PassiveSkill(
                    accessory.sId4,
                    accessory.sCategory4,
                    accessory.sSubcategory4,
                    accessory.sName4,
                    accessory.sDesc4,
                    accessory.sPType4,
                    accessory.sNum14,
                    accessory.sNum24,
                    accessory.sNum34,
                    accessory.sNum44,
                    accessory.sNum54,
                    accessory.sNum64,
                    accessory.sAddInfo14,
                    accessory.sDType4,
                    accessory.sTarget4,
                    accessory.sAdvancedJobLevel4);

                passiveSkillList.Add(passiveSkill);
            }
        }

        return passiveSkillList;
    }

    /// <summary>
    /// アクセサリリストから発生するパッシブスキルリストを取得
    /// </summary>
    public static List<PassiveSkill> GetAccessoriesPassiveSkillList(List<AccessoryModel.Param> accessories, int advancedJobLevel)
    {
        List<PassiveSkill> passiveSkillList = new List<PassiveSkill>();

        passiveSkillList.Clear();

        // Concatenates per-accessory results in list order; a null list throws on Count, while
        // null elements add nothing. Example: accessories yielding 2 and 1 skills give 3 entries,
        // the first two from the first accessory.
        for (int i = 0, size = accessories.Count; i < size; i++)
        {
            passiveSkillList.AddRange(GetAccessoryPassiveSkillList(accessories[i], advancedJobLevel));
        }

        return passiveSkillList;
    }

    public static bool IsSame(List<AccessoryModel.Param> lhs, List<AccessoryModel.Param> rhs)
    {
        // Empty slots are dropped before comparing, so [A, "0", B] equals [A, B], but order still
        // matters and [A, B] differs from [B, A]. A null list or null element throws.
        var left = lhs.Where(l => l.uaId != INVALID_UNIQUE_ID).Select(l => l.uaId).ToArray();
        var right = rhs.Where(r => r.uaId != INVALID_UNIQUE_ID).Select(r => r.uaId).ToArray();
        return left.SequenceEqual(right);
    }

    //============================================================
    // classes.
    //============================================================

    /**
	 * inner class.
	 */
    public class Param
    {

        /// <summary>
        /// Field initializers run before this body, so a new Param starts with uaId "0", aId -1 and
        /// the other INVALID_ID defaults below.
        /// </summary>
        public Param()
        {
            aId = INVALID_ID;
        }

        //============================================================
        // public properties.(マスター)
        //============================================================

        public string uaId = INVALID_UNIQUE_ID;	// ユーザーアクセサリーID

        public int aId;				// アクセサリー ID
        public int nameId;			// アクセサリー画像用 ID
        public string name = string.Empty;			// アクセサリー名称
        public int rar;				// レアリティ
        public int sMoney;			// 売却額
        public bool favorite;		// お気に入りフラグ

        public int sType1;			// スキル1 の種別
        public int sId1;			// スキル1 の ID
        public int sCategory1 = INVALID_ID;		// スキル1 カテゴリー
        /// <summary>
        /// Main skill group of slot 1; the four sMainGroup fields are what
        /// HasTargetCategoryAutoSkill and IsPositiveCategoryOverlapped compare.
        /// </summary>
        public int sMainGroup1;
        public List<int> sSubGroups1;
        public int sSubcategory1;	// スキル1 サブカテゴリー
        public string sName1;		// スキル1 の名称
        public string sDesc1;		// スキル1 の説明文
        public int sDType1;			// スキル1 の DebuffType
        public int sTarget1;		// スキル1 の計算対象
        public int sAdvancedJobLevel1; // スキル1 開放クラスレベル
        public XorInt sPType1;		// スキル1 の PowerUpType
        public XorInt sNum11;		// スキル1 の Value1
        public XorInt sNum21;		// スキル1 の Value2
        public XorInt sNum31;		// スキル1 の Value3
        public XorInt sNum41;		// スキル1 の Value4
        /// <summary>
        /// Value5 and Value6 start at INVALID_ID rather than the type's default, with the int
        /// converted to XorInt on assignment.
        /// </summary>
        public XorInt sNum51 = INVALID_ID;		// スキル1 の Value5
        public XorInt sNum61 = INVALID_ID;		// スキル1 の Value6
        public string sAddInfo11;	// スキル1 の AddInfo1

        public int sType2;			// スキル2 の種別
        public int sId2;			// スキル2 の ID
        public int sCategory2 = INVALID_ID;		// スキル2 カテゴリー
        public int sMainGroup2;
        public List<int> sSubGroups2;
        public int sSubcategory2;	// スキル2 サブカテゴリー
        public string sName2;		// スキル2 の名称
        public string sDesc2;		// スキル2 の説明文
        public int sDType2;			// スキル2 の DebuffType
        public int sTarget2;		// スキル2 の計算対象
        public int sAdvancedJobLevel2; // スキル2 開放クラスレベル
        public XorInt sPType2;		// スキル2 の PowerUpType
        public XorInt sNum12;		// スキル2 の Value1
        public XorInt sNum22;		// スキル2 の Value2
        public XorInt sNum32;		// スキル2 の Value3
        public XorInt sNum42;		// スキル2 の Value4
        public XorInt sNum52 = INVALID_ID;		// スキル2 の Value5
        public XorInt sNum62 = INVALID_ID;		// スキル2 の Value6
        public string sAddInfo12;	// スキル2 の AddInfo1

        public int sType3;          // スキル3 の種別
        /// <summary>
        /// From slot 3 on, the skill ID is an XorInt rather than an int, yet it is compared with
        /// INVALID_ID and passed to PassiveSkill like slots 1 and 2.
        /// </summary>
        public XorInt sId3;         // スキル3 の ID
        public int sCategory3 = INVALID_ID;		// スキル3 カテゴリー
        public int sMainGroup3;
        public List<int> sSubGroups3;
        public int sSubcategory3;	// スキル3 サブカテゴリー
        public string sName3;       // スキル3 の名称
        public string sDesc3;       // スキル3 の説明文
        public int sDType3;         // スキル3 の DebuffType
        public int sTarget3;        // スキル3 の計算対象
        public int sAdvancedJobLevel3; // スキル3 開放クラスレベル
        public XorInt sPType3;      // スキル3 の PowerUpType
        public XorInt sNum13;       // スキル3 の Value1
        public XorInt sNum23;       // スキル3 の Value2
        public XorInt sNum33;       // スキル3 の Value3
        public XorInt sNum43;       // スキル3 の Value4
        public XorInt sNum53 = INVALID_ID;       // スキル3 の Value5
        public XorInt sNum63 = INVALID_ID;       // スキル3 の Value6
        public string sAddInfo13;   // スキル3 の AddInfo1

        public int sType4;          // スキル4 の種別
        public XorInt sId4;         // スキル4 の ID
        public int sCategory4 = INVALID_ID;		// スキル4 カテゴリー
        public int sMainGroup4;
        public List<int> sSubGroups4;
        public int sSubcategory4;	// スキル4 サブカテゴリー
        public string sName4;       // スキル4 の名称
        public string sDesc4;       // スキル4 の説明文
        public int sDType4;         // スキル4 の DebuffType
        public int sTarget4;        // スキル4 の計算対象
        public int sAdvancedJobLevel4; // スキル4 開放クラスレベル
        public XorInt sPType4;      // スキル4 の PowerUpType
        public XorInt sNum14;       // スキル4 の Value1
        public XorInt sNum24;       // スキル4 の Value2
        public XorInt sNum34;       // スキル4 の Value3
        public XorInt sNum44;       // スキル4 の Value4
        public XorInt sNum54 = INVALID_ID;       // スキル4 の Value5
        public XorInt sNum64 = INVALID_ID;       // スキル4 の Value6
        public string sAddInfo14;   // スキル4 の AddInfo1

        public int randomDropGroupId; // ランダムドロップ IDv2 追加
        public int nameIdRarity; // アクセサリーアイコン揃え v2 追加
        public string nameBeforeReceiving;   // 受取前アクセサリー名 v2 追加
        public int combineCost; // 錬金コスト v2 追加
        public int giveExp; // 獲得経験値 v2 追加

        //============================================================
        // public properties.(ユーザ)
        //============================================================

        /// <summary>
        /// タイプ "ulong" のユーザ ID のゲッタ／セッタ
        /// </summary>
        public ulong UaId
        {
            get
            {
                // ulong.Parse throws on null, empty, non-digit or negative text; the empty marker
                // "0" parses to 0.
                return ulong.Parse(uaId);
            }

            set
            {
                // Stores the decimal form, so assigning 0 writes "0" and turns this into an empty
                // slot.
                uaId = value.ToString();
            }
        }

        /// <summary>
        /// アクセサリのパッシブスキルを有効化しているか否か
        /// </summary>
        public bool HasAccessorySkill
        {
            get
            {
                // Looks only at slot 1 and is true for any type other than NONE, not just PASSIVE;
                // slots 2 to 4 never change the result.
                return !(sType1 == (int)AccessorySkillType.NONE);
            }
        }

        public int SkillCount
        {
            get
            {
                // At most 1: 0 when slot 1's type is NONE, otherwise 1, whatever slots 2 to 4
                // hold.
                if (sType1 == (int)AccessorySkillType.NONE)
                {
                    return 0;
                }
                else
                {
                    return 1;
                }
            }
        }

        //============================================================
        // public properties.(IUserTicket用 ユーザ)
        //============================================================

        public int accessoryId
        {
            // Alias of aId; the getter and setter read and write that field with no conversion.
            get
            {
                return aId;
            }
            set
            {
                aId = value;
            }
        }

        public int rarity
        {
            // Alias of rar, so GetRarityStarSpriteName reads the same value that rar holds.
            get
            {
                return rar;
            }
            set
            {
                rar = value;
            }
        }

        //============================================================
        // public Methods.
        //============================================================

        public string GetImagePath()
        {
            // Instance shortcuts pass this accessory's nameId to the static path builders.
            return AccessoryModel.GetImagePath(nameId);
        }

        public string GetThumbnailImagePath()
        {
            return AccessoryModel.GetThumbnailImagePath(nameId);
        }

        public string GetStoneImagePath()
        {
            return AccessoryModel.GetStoneImagePath(nameId);
        }

        public string GetStoneThumbnailImagePath()
        {
            return AccessoryModel.GetStoneThumbnailImagePath(nameId);
        }

        public string GetRarityStarSpriteName(bool isLargeSize = false)
        {
            // "00" pads to two digits: rarity 3 gives "icn_raritystar_03", or
            // "icn_raritystar_m_03" for the large size, and 12 gives "icn_raritystar_12".
            return isLargeSize ?
                string.Format("icn_raritystar_m_{0:00}", rarity) :
                string.Format("icn_raritystar_{0:00}", rarity);
        }

        /// <summary>
        /// アクセサリ1つから発生するパッシブスキルのリストを取得
        /// </summary>
        public List<PassiveSkill> GetPassiveSkillList(PassiveSkill.TargetType skillTarget, int advancedJobLevel)
        {
            // Returns a new list. A slot is added only when its ID is above INVALID_ID, its type
            // is PASSIVE, its target equals skillTarget and its unlock level is at most
            // advancedJobLevel.
            List<PassiveSkill> passiveSkillList = new List<PassiveSkill>();

            passiveSkillList.Clear();

            // Example: with skillTarget matching slots 1 and 2, slot 2 unlocking at level 3 and
            // advancedJobLevel 2, only slot 1's skill is returned.
            if (sId1 > INVALID_ID && sType1 == (int)AccessorySkillType.PASSIVE &&
                (int)skillTarget == sTarget1 && sAdvancedJobLevel1 <= advancedJobLevel)
            {
                passiveSkillList.Add(new PassiveSkill(
                    sId1,
                    sCategory1,
                    sSubcategory1,
                    sName1,
                    sDesc1,
                    sPType1,
                    sNum11,
                    sNum21,
                    sNum31,
                    sNum41,
                    sNum51,
                    sNum61,
                    sAddInfo11,
                    sDType1,
                    sTarget1,
                    sAdvancedJobLevel1));
            }

            if (sId2 > INVALID_ID && sType2 == (int)AccessorySkillType.PASSIVE &&
                (int)skillTarget == sTarget2 && sAdvancedJobLevel2 <= advancedJobLevel)
            {
                passiveSkillList.Add(new PassiveSkill(
                    sId2,
                    sCategory2,
                    sSubcategory2,
                    sName2,
                    sDesc2,
                    sPType2,
                    sNum12,
                    sNum22,
                    sNum32,
                    sNum42,
                    sNum52,
                    sNum62,
                    sAddInfo12,
                    sDType2,
                    sTarget2,
                    sAdvancedJobLevel2));
            }

            if (sId3 > INVALID_ID && sType3 == (int)AccessorySkillType.PASSIVE &&
                (int)skillTarget == sTarget3 && sAdvancedJobLevel3 <= advancedJobLevel)
            {
                passiveSkillList.Add(new PassiveSkill(
                    sId3,
                    sCategory3,
                    sSubcategory3,
                    sName3,
                    sDesc3,
                    sPType3,
                    sNum13,
                    sNum23,
                    sNum33,
                    sNum43,
                    sNum53,
                    sNum63,
                    sAddInfo13,
                    sDType3,
                    sTarget3,
                    sAdvancedJobLevel3));
            }

            if (sId4 > INVALID_ID && sType4 == (int)AccessorySkillType.PASSIVE &&
                (int)skillTarget == sTarget4 && sAdvancedJobLevel4 <= advancedJobLevel)
            {
                passiveSkillList.Add(new PassiveSkill(
                    sId4,
                    sCategory4,
                    sSubcategory4,
                    sName4,
                    sDesc4,
                    sPType4,
                    sNum14,
                    sNum24,
                    sNum34,
                    sNum44,
                    sNum54,
                    sNum64,
                    sAddInfo14,
                    sDType4,
                    sTarget4,
                    sAdvancedJobLevel4));
            }

            return passiveSkillList;
        }

        /// <summary>
        /// カテゴリー、サブカテゴリー関係なく、カテゴリーのスキルがかかれている場合 true
        /// </summary>
        public bool IsPositiveCategoryOverlapped(AccessoryModel.Param target)
        {
            // Returns true at the first of the target's main groups that passes the demerit and
            // validity checks and also appears among this accessory's four main groups. For
            // example, a target group of 5 with this sMainGroup3 equal to 5 gives true when group
            // 5 passes both checks.
            int[] vs = {
                target.sMainGroup1,
                target.sMainGroup2,
                target.sMainGroup3,
                target.sMainGroup4
            };

            for (int n = 0; n < vs.Length; ++n)
            {
                // デメリットは無視
                if (PassiveSkillModel.PassiveSkillGroup.IsDemerit(vs[n]))
                {
                    continue;
                }

                // 未定義は無視
                if (!PassiveSkillModel.PassiveSkillGroup.IsValid(vs[n]))
                {
                    continue;
                }

                if (this.HasTargetCategoryAutoSkill(vs[n]))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// 指定カテゴリーを含むかどうか
        /// </summary>
        public bool HasTargetCategoryAutoSkill(int category)
        {
            // True if any of the four main groups equals category; a group never assigned keeps
            // the int default 0, so passing 0 matches an accessory with such a slot.
            return (sMainGroup1 == category)
                || (sMainGroup2 == category)
                || (sMainGroup3 == category)
                || (sMainGroup4 == category)
                ;
        }
    }
}
