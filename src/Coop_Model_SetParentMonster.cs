/*
 * Holds a parent monster object id, a transform name and a pop effect id, each wrapped by a
 * property.
 */
using System;

[Serializable]
public class Coop_Model_SetParentMonster : Coop_Model_Base
{
    public int pid;
    /// <summary>
    /// Starts as an empty string rather than null, so reading the name before it is set gives an
    /// empty string.
    /// </summary>
    public string ptn = string.Empty;

    public int ParentMonsterObjectId
    {
        get { return pid; }
        set { pid = value; }
    }
    public string ParentMonsterTransformName
    {
        get { return ptn; }
        set { ptn = value; }
    }

    //生成演出のエフェクトID
    public int efid;

    public int PopEffectId
    {
        get { return efid; }
        set { efid = value; }
    }

    public Coop_Model_SetParentMonster()
    {
        packet_type = PACKET_TYPE.SET_PARENT_MONSTER;
    }
}
