using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An area on the stage (a fan, a rectangle) that tells which characters and stage objects are
/// inside it. The base area holds nothing.
/// </summary>
public class AreaBase : MonoBehaviour
{
	public virtual bool IsInside(StageObject chara)
	{
		return false;
	}

	public virtual bool IsInside(Character.ExtWeakPointInfo weakPoint)
	{
		return false;
	}

	public virtual List<Character> GetCharactersInside(System.Func<StageObject, StageObject, bool> filter = null)
	{
		List<Character> ret = new List<Character>();
		GetCharactersInside(ref ret, filter);
		return ret;
	}

	public virtual void GetCharactersInside(ref List<Character> ret, System.Func<StageObject, StageObject, bool> filter)
	{
		foreach (Character chara in Singleton<CharacterManager>.I.GetValidCharas())
		{
			if (IsInside(chara) && (filter == null || filter(null, chara)))
			{
				ret.Add(chara);
			}
		}
	}

	public virtual List<StageObject> GetStageObjectsInside(System.Func<StageObject, StageObject, bool> filter = null)
	{
		List<StageObject> ret = new List<StageObject>();
		foreach (StageObject obj in Singleton<StageManager>.I.stageObjects)
		{
			if (obj != null && IsInside(obj) && (filter == null || filter(null, obj)))
			{
				ret.Add(obj);
			}
		}
		return ret;
	}
}
