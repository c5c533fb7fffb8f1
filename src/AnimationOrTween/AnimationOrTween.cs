using UnityEngine;

namespace AnimationOrTween
{
	/// <summary>
	/// Defines what to do with the animation or tween once it's finished playing.
	/// </summary>

	public enum DisableCondition
	{
		/// <summary>
		/// Disable the animation/tween after it finishes playing in reverse.
		/// </summary>

		DisableAfterReverse = -1,

		/// <summary>
		/// Do not disable the tween at the end of playback. The tween will remain enabled.
		/// </summary>

		DoNotDisable = 0,

		/// <summary>
		/// Disable the animation/tween upon finish, not allowing it to play until "enabled" again.
		/// </summary>

		DisableAfterForward = 1,
	}

	/// <summary>
	/// Defines what to do with the target when the animation or tween is played.
	/// </summary>

	public enum EnableCondition
	{
		/// <summary>
		/// Preserve the current state and do nothing.
		/// </summary>

		DoNothing = 0,

		/// <summary>
		/// Enable the target, then play.
		/// </summary>

		EnableThenPlay = 1,
	}

	/// <summary>
	/// Events that can trigger animations / tweens.
	/// </summary>

	public enum Trigger
	{
		/// <summary>
		/// OnClick is the zero member and so is the default trigger.
		/// </summary>
		OnClick,
		OnHover,
		OnPress,
		OnHoverTrue,
		OnHoverFalse,
		OnPressTrue,
		OnPressFalse,
		OnActivate,
		OnActivateTrue,
		OnActivateFalse,
		OnDoubleClick,
		OnSelect,
		OnSelectTrue,
		OnSelectFalse,
	}

	/// <summary>
	/// Direction that an Animation will play in, if it was triggered by activation
	/// </summary>

	public enum Direction
	{
		/// <summary>
		/// The sign gives the playback direction. Toggle is zero and so is the default direction.
		/// </summary>
		Reverse = -1,
		Toggle = 0,
		Forward = 1,
	}
}
