/*
 * Carries one isEnter flag under the SKILL_CHARGE packet type.
 */
using System;

[Serializable]
public class Coop_Model_SkillCharge : Coop_Model_Base
{
    public bool isEnter;

    public Coop_Model_SkillCharge()
    {
        packet_type = PACKET_TYPE.SKILL_CHARGE;
  }
}
