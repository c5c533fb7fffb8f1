using System;
using UnityEngine;

namespace SNS
{
	/// <summary>
	/// Shares a text (an invite code) through a messaging service. A service counts as usable when the
	/// device has it; a desktop device offers only mail, through its mail link.
	/// </summary>
	public abstract class SNSPostBase
	{
		public abstract bool IsEnabled();

		/// <summary>Hands the text (and image) to the service; onComplete gets whether it went.</summary>
		public void Post(string text, Texture2D image, Action<bool> onComplete)
		{
			bool posted = IsEnabled() && Send(text, image);
			if (onComplete != null)
			{
				onComplete(posted);
			}
		}

		protected abstract bool Send(string text, Texture2D image);
	}

	public class SNSPostMail : SNSPostBase
	{
		public override bool IsEnabled()
		{
			return true;
		}

		protected override bool Send(string text, Texture2D image)
		{
			Application.OpenURL("mailto:?body=" + WWW.EscapeURL(text));
			return true;
		}
	}

	/// <summary>A messaging app that a desktop device does not have.</summary>
	public abstract class SNSPostApp : SNSPostBase
	{
		public override bool IsEnabled()
		{
			return Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer;
		}

		protected override bool Send(string text, Texture2D image)
		{
			Debug.Log(GetType().Name + ": no app on this device");
			return false;
		}
	}

	public class SNSPostLine : SNSPostApp
	{
	}

	public class SNSPostTwitter : SNSPostApp
	{
	}

	public class SNSPostKakao : SNSPostApp
	{
	}
}
