using UnityEngine;

/// <summary>
/// Counter at the top of the screen of the targets left to defeat (bosses or flags). Each kind of
/// counter tells which kind it is.
/// </summary>
public abstract class TargetCounterBase : MonoBehaviour
{
	public abstract UI_InGame.CounterType GetTargetType();
}
