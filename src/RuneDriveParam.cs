/*
 * Holds one rune-drive entry: its id, the id of its linked passive skill, its energy cost and
 * whether it is equipped. Init takes the parameter-up object from a passive skill and clears the
 * equipped flag. SetEquippedFlag and SetEnableEffective then switch that object, and it can only
 * be on while the rune is equipped. The sprite helpers build names from the id padded to four
 * digits.
 */
using UnityEngine;

public class RuneDriveParam
{
    public int Id		{get {return id;}}
    public int id = -1;
    public int PassiveSkillId		{get {return psvSkillId;}}
    public int psvSkillId = -1;
    public int EnergyCost   { get { return energyCost; } }  //ルンドラエネルギーの消費量
    public int energyCost = 1000;
    public bool IsEquipped  { get; private set; }           //装備されているか

    private ParamUpRuneDrive passiveRuneDrive = null;      //パッシブスキルに持たせるパラメータアップスキルオブジェクト

    //--------------------------------------------------------------
    public void Init(PassiveSkill ps)
    {
        IsEquipped = false;
        if (null != ps) {
            // With a null skill the parameter-up object stays null, and SetEnableEffective then
            // does nothing.
            passiveRuneDrive = ps.RuneDriveParamUp;
        }
    }
    //--------------------------------------------------------------
	/*!
	 * @brief	装備フラグを設定する
    */
    //--------------------------------------------------------------
    public void SetEquippedFlag(bool isEquipped, Player p)
    {
        IsEquipped = isEquipped;
        // Passing true makes the effect follow the new flag: equipping turns it on and unequipping
        // turns it off.
        SetEnableEffective(true, p);
    }

    //--------------------------------------------------------------
	/*!
	 * @brief	パッシブスキルに持たせるパラメータアップスキルオブジェクトのオンオフ
    */
    //--------------------------------------------------------------
    public void SetEnableEffective(bool isEffective, Player p)
    {
        if (null != passiveRuneDrive) {
            // A request to enable while unequipped still sends false.
            passiveRuneDrive.SetEffective(isEffective && IsEquipped, p);
        }
    }
    //--------------------------------------------------------------
	/*!
	 * @brief	スプライトのフォント名を取得
    */
    //--------------------------------------------------------------
    public string GetFontSpriteName()
    {
        if (Id > 0) {
            // Id 7 gives "txt_rune_0007". Ids of 0 or below give an empty name.
            return "txt_rune_" + string.Format("{0:D4}", Id);
        }
        return string.Empty;
    }
    //--------------------------------------------------------------
	/*!
	 * @brief	スプライトの名前を取得(IDがなければ指輪のベースのスプライト)
    */
    //--------------------------------------------------------------
    const string base_sprite_name = "rune_base_02";
    public static string GetSpriteName(int _id)
    { 
        // Unlike GetFontSpriteName, id 0 is accepted here. Only negative ids fall back to the base
        // sprite.
        if (_id >= 0) {
            return ("rune_cristal_" + string.Format("{0:D4}", _id));
	    } 
        return base_sprite_name; 
    }
}
