/*
 * Carries an index, an invalidTime and a version number for SKILL_TOUCH.
 */
using System;

[Serializable]
public class Coop_Model_SkillTouch : Coop_Model_Base
{
    public int index;
    public float invalidTime;
    public int version;

    public Coop_Model_SkillTouch()
    {
        packet_type = PACKET_TYPE.SKILL_TOUCH;
    }
}
