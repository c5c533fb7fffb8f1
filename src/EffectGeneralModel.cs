using UnityEngine;

/// <summary>Where and how to play an effect, as skill data gives it.</summary>
public class EffectGeneralModel
{
	public class Param
	{
		public int effectId = -1;
		public Transform ownerTransform;
		public Vector3 offset = Vector3.zero;
		public Vector3 rotate = Vector3.zero;
		public Vector3 scale = Vector3.one;
	}
}
