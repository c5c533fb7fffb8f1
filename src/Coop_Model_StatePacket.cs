using System;

/// <summary>
/// Base of the packets that carry a character's own state to its copies on the other clients.
/// </summary>
[Serializable]
public class Coop_Model_StatePacket : Coop_Model_Base
{
}
