/*
 * Holds a line's thickness, center position and rotation; construction sets only the packet type,
 * and callers fill the rest.
 */
using UnityEngine;
using System;

[Serializable]
public class Coop_Model_DrawLineAttack : Coop_Model_Base
{
    //線の太さ
    public float size;
    //描画位置
    public Vector3 centerPos;
    //描画方向
    public Quaternion rotation;

    public Coop_Model_DrawLineAttack()
    {
        packet_type = PACKET_TYPE.DRAW_LINE_ATTACK;
    }
}
