/// <summary>
/// The tween groups that tell a widget's opening tween from its closing tween (UITweener.tweenGroup).
/// </summary>
public enum TweenGroup
{
	Tween_Open = 0,
	Tween_Close = 1,
}
