/*
 * Carries eight values, each stored in a short public field and mirrored by a property: t by Type,
 * n by No, mt by MoveTime, hid by HitId, bt by BulletType, bs by BulletSpeed, bn by bulletNum and
 * bss by BulletShootSpan. The properties only get and set, so a field and its property always
 * agree.
 */
using UnityEngine;
using System;

[Serializable]
public class Coop_Model_FunnelBulletAction : Coop_Model_Base
{
    public int t;
    public int n;
    public float mt;
    public int hid;

    public int bt;
    public float bs;
    public int bn;
    public float bss;

    public int Type
    {
        get { return t; }
        set { t = value; }
    }
    public int No
    {
        get { return n; }
        set { n = value; }
    }
    public float MoveTime
    {
        get { return mt; }
        set { mt = value; }
    }

    public int HitId
    {
        get { return hid; }
        set { hid = value; }
    }

    public int BulletType
    {
        get { return bt; }
        set { bt = value; }
    }

    public float BulletSpeed
    {
        get { return bs; }
        set { bs = value; }
    }

    public int bulletNum
    {
        get { return bn; }
        set { bn = value; }
    }

    public float BulletShootSpan
    {
        get { return bss; }
        set { bss = value; }
    }

    public Coop_Model_FunnelBulletAction()
    {
        packet_type = PACKET_TYPE.FUNNEL_BULLET_ACTION;
	}
}
