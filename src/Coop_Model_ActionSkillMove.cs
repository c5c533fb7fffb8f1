using System;
using UnityEngine;

/// <summary>
/// The move of an action skill: where the character ends up and the direction it faces.
/// </summary>
[Serializable]
public class Coop_Model_ActionSkillMove : Coop_Model_Base
{
	public Vector3 pos;
	public float dir;

	public Coop_Model_ActionSkillMove()
	{
		packet_type = PACKET_TYPE.ACTION_SKILL_MOVE;
	}

	public ActionSkillMoveData ConvertToActionSkillMoveData(Character owner)
	{
		var data = new ActionSkillMoveData();
		data.Owner = owner;
		data.Position = pos;
		data.Direction = dir;
		return data;
	}
}
