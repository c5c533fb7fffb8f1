/*
 * Extends the character status event with bullet id, level and index. The owner and status id
 * constructor passes those two values to the base, and both constructors set LEVELUP_BULLET.
 */
using System;

[Serializable]
public class Coop_Model_LevelupBullet : Coop_Model_CharacterStatusEvent
{
    public int bulletId;
    public int currentLevel;
    public int bulletIndex;

    public Coop_Model_LevelupBullet(Character owner, int statusId)
        : base(owner, statusId)
    {
        packet_type = PACKET_TYPE.LEVELUP_BULLET;
    }

    public Coop_Model_LevelupBullet()
    {
        packet_type = PACKET_TYPE.LEVELUP_BULLET;
    }
}
