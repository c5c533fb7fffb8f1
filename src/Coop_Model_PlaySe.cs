/*
 * Carries one name string, seName, under the PLAY_SE packet type.
 */
using System;

[Serializable]
public class Coop_Model_PlaySe : Coop_Model_Base
{
    public string seName;

    public Coop_Model_PlaySe()
    {
        packet_type = PACKET_TYPE.PLAY_SE;
    }
}
