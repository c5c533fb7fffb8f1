/*
 * Treats this object's transform as a rectangular area on the X-Z plane for inside tests. The
 * character and object listing methods always return empty results.
 */
using UnityEngine;
using System.Collections.Generic;


/*
 * 矩形の範囲
 */
public class RectCursor : AreaBase
{
    // Use this for initialization
	void Start ()
    {
	}

    // Update is called once per frame 
    void Update ()
    {
	}

    override public bool IsInside(StageObject character)
    {
        // Converts to local space and tests against the unit square centred on the origin,
        // ignoring height. The transform's x and z scale therefore set the rectangle size: scale
        // (4, 1, 2) gives a 4 by 2 area.
        Vector3 loc = transform.InverseTransformPoint(character.myTransform.position);
        return -0.5f <= loc.x && loc.x <= 0.5f && -0.5f <= loc.z && loc.z <= 0.5f;
    }

    override public bool IsInside(Character.ExtWeakPointInfo weakPoint)
    {
        Vector3 loc = transform.InverseTransformPoint(weakPoint.transform.position);
        return -0.5f <= loc.x && loc.x <= 0.5f && -0.5f <= loc.z && loc.z <= 0.5f;
    }

    override public List<Character> GetCharactersInside(System.Func<StageObject, StageObject, bool> filter = null)
    {
        return new List<Character>();
    }

    override public void GetCharactersInside(ref List<Character> ret,System.Func<StageObject, StageObject, bool> filter)
    {
        // Assigns a new empty list to ret instead of clearing the caller's list.
        ret = new List<Character>();
    }

    override public List<StageObject> GetStageObjectsInside(System.Func<StageObject, StageObject, bool> filter = null)
    {
        return new List<StageObject>();
    }
}
