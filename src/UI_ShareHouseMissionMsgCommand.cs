/*
 * Each nested class is one step of a mission chat script, built from a split line of arguments.
 * ParseParam reads the arguments, and Instantiate builds the bubble from the owner's left
 * (received) or right (sent) template. Enter stores the owner that Update, Skip and Exit reach
 * through m_Owner, so Enter must run before them. Update advances the step, IsEnd reports whether
 * it is done, and Exit reveals the bubble and advances the owner.
 */
using System;
using UnityEngine;

public class UI_ShareHouseMissionMsgCommand
{
	/// <summary>
	/// Pauses the script for a parsed number of seconds. If the value does not parse, TryParse
	/// leaves 0, and the step ends after the first Update with a positive deltaTime.
	/// </summary>
	public class Wait : UI_ShareHouseMissionMsgCommand.CommandBase
	{
		private float waitTime;

		public override int ParseParam(string[] args)
		{
			// The base always consumes args[1] when it exists, even if it is neither Before nor
			// After, so the wait value must be in args[2]. For example, {x, "Before", "1.5"} gives
			// waitTime 1.5 and returns 3.
			int index = base.ParseParam(args);
			float.TryParse(args[index], out this.waitTime);
			index++;
			return index;
		}

		public override void Update(float deltaTime)
		{
			this.waitTime -= deltaTime;
		}

		/// <summary>
		/// Pushing the timer below zero makes IsEnd true at once. Skip returns true in this class
		/// and in every other command shown.
		/// </summary>
		public override bool Skip()
		{
			this.waitTime = -1f;
			return true;
		}

		public override bool IsEnd()
		{
			return this.waitTime < 0f;
		}
	}

	/// <summary>
	/// A stamp the player sends. The step waits for a tap, then counts down a read delay, and Exit
	/// calls EbableRead and NextItem on the owner.
	/// </summary>
	public class SendStamp : UI_ShareHouseMissionMsgCommand.CommandBase
	{
		private string m_CharaTex;

		private string m_StampName = string.Empty;

		private float m_ReadTime;

		private bool isSend;

		public override int ParseParam(string[] args)
		{
			int index = base.ParseParam(args);
			this.m_CharaTex = args[index];
			index++;
			this.m_StampName = args[index];
			index++;
			// The read time is parsed only when there are at least five arguments. With four, it
			// stays 0 and the step ends on the tap frame, because the same Update already
			// subtracts deltaTime.
			if (args.Length >= 5)
			{
				float.TryParse(args[index], out this.m_ReadTime);
				index++;
			}
			return index;
		}

		public override UI_ShareHouseMissionMsgItem Instantiate(UI_ShareHouseMissionMsgList owner)
		{
			GameObject itemObject = UnityEngine.Object.Instantiate<GameObject>(owner.OriginRightItem);
			UI_ShareHouseMissionMsgItem item = itemObject.GetComponent<UI_ShareHouseMissionMsgItem>();
			item.gameObject.SetActive(true);
			item.Setup(UI_ShareHouseUtil.CreateCharacterIconPath(this.m_CharaTex), UI_ShareHouseMissionMsgItem.Type.Send);
			item.SetupStamp(UI_ShareHouseUtil.CreateStampPath(this.m_StampName));
			return item;
		}

		public override void Enter(UI_ShareHouseMissionMsgList owner)
		{
			base.Enter(owner);
			owner.EnableDuringInput();
		}

		public override void Update(float deltaTime)
		{
			// GetMouseButtonDown fires only on the press frame, and isSend keeps later taps from
			// replaying the sound. For example, a read time of 0.5 at 60 fps ends about 31 Updates
			// after the tap, counting the tap frame.
			if (Input.GetMouseButtonDown(0) && !this.isSend)
			{
				this.m_Owner.EnableView();
				Singleton<SoundManager>.I.PlaySplitSE(UI_ShareHouseMissionMsgList.RecvSeName, false, 0f, false, false, -1f);
				this.isSend = true;
			}
			if (!this.isSend)
			{
				return;
			}
			this.m_ReadTime -= deltaTime;
		}

		public override bool Skip()
		{
			// Skipping reveals the bubble without the tap or the sound and ends the step
			// immediately.
			this.m_Owner.EnableView();
			this.isSend = true;
			this.m_ReadTime = -1f;
			return true;
		}

		public override bool IsEnd()
		{
			bool sent = this.isSend;
			return sent && this.m_ReadTime < 0f;
		}

		public override void Exit()
		{
			this.m_Owner.EbableRead();
			this.m_Owner.NextItem();
			base.Exit();
		}
	}

	/// <summary>
	/// Same flow as SendStamp, but it shows an emotion sprite name instead of a stamp texture.
	/// </summary>
	public class SendEmotion : UI_ShareHouseMissionMsgCommand.CommandBase
	{
		protected string m_CharaTex;

		private string m_EmotionName = string.Empty;

		private float m_ReadTime;

		private bool isSend;

		public override int ParseParam(string[] args)
		{
			int index = base.ParseParam(args);
			this.m_CharaTex = args[index];
			index++;
			this.m_EmotionName = args[index];
			index++;
			if (args.Length >= 5)
			{
				float.TryParse(args[index], out this.m_ReadTime);
				index++;
			}
			return index;
		}

		public override UI_ShareHouseMissionMsgItem Instantiate(UI_ShareHouseMissionMsgList owner)
		{
			GameObject itemObject = UnityEngine.Object.Instantiate<GameObject>(owner.OriginRightItem);
			UI_ShareHouseMissionMsgItem item = itemObject.GetComponent<UI_ShareHouseMissionMsgItem>();
			item.gameObject.SetActive(true);
			item.Setup(UI_ShareHouseUtil.CreateCharacterIconPath(this.m_CharaTex), UI_ShareHouseMissionMsgItem.Type.Send);
			item.SetupEmotion(UI_ShareHouseUtil.CreateEmotionName(this.m_EmotionName));
			return item;
		}

		public override void Enter(UI_ShareHouseMissionMsgList owner)
		{
			base.Enter(owner);
			owner.EnableDuringInput();
		}

		public override void Update(float deltaTime)
		{
			if (Input.GetMouseButtonDown(0) && !this.isSend)
			{
				this.m_Owner.EnableView();
				Singleton<SoundManager>.I.PlaySplitSE(UI_ShareHouseMissionMsgList.RecvSeName, false, 0f, false, false, -1f);
				this.isSend = true;
			}
			if (!this.isSend)
			{
				return;
			}
			this.m_ReadTime -= deltaTime;
		}

		public override bool Skip()
		{
			this.m_Owner.EnableView();
			this.isSend = true;
			this.m_ReadTime = -1f;
			return true;
		}

		public override bool IsEnd()
		{
			bool sent = this.isSend;
			return sent && this.m_ReadTime < 0f;
		}

		public override void Exit()
		{
			this.m_Owner.EbableRead();
			this.m_Owner.NextItem();
			base.Exit();
		}
	}

	/// <summary>
	/// A message from the character. A positive duration in the fifth argument turns on the owner's
	/// during-input state in Enter and delays the end by that many seconds. Exit then reveals the
	/// bubble, advances the owner and plays the receive sound.
	/// </summary>
	public class RecvMessage : UI_ShareHouseMissionMsgCommand.CommandBase
	{
		private string m_CharaTex;

		private string m_Message = string.Empty;

		private float m_DuringInputTime;

		public override int ParseParam(string[] args)
		{
			int index = base.ParseParam(args);
			this.m_CharaTex = args[index];
			index++;
			this.m_Message = args[index];
			index++;
			if (args.Length >= 5)
			{
				float.TryParse(args[index], out this.m_DuringInputTime);
				index++;
			}
			return index;
		}

		public override UI_ShareHouseMissionMsgItem Instantiate(UI_ShareHouseMissionMsgList owner)
		{
			GameObject itemObject = UnityEngine.Object.Instantiate<GameObject>(owner.OriginLeftItem);
			UI_ShareHouseMissionMsgItem item = itemObject.GetComponent<UI_ShareHouseMissionMsgItem>();
			item.gameObject.SetActive(true);
			item.Setup(UI_ShareHouseUtil.CreateCharacterIconPath(this.m_CharaTex), UI_ShareHouseMissionMsgItem.Type.Recv);
			item.SetupMessage(this.m_Message);
			return item;
		}

		public override void Enter(UI_ShareHouseMissionMsgList owner)
		{
			base.Enter(owner);
			if (this.m_DuringInputTime > 0f)
			{
				owner.EnableDuringInput();
			}
		}

		public override void Update(float deltaTime)
		{
			this.m_DuringInputTime -= deltaTime;
		}

		public override bool Skip()
		{
			this.m_DuringInputTime = -1f;
			return true;
		}

		public override bool IsEnd()
		{
			// A missing or zero duration still needs one Update with a positive deltaTime before
			// this becomes true.
			return this.m_DuringInputTime < 0f;
		}

		public override void Exit()
		{
			this.m_Owner.EnableView();
			this.m_Owner.NextItem();
			Singleton<SoundManager>.I.PlaySplitSE(UI_ShareHouseMissionMsgList.RecvSeName, false, 0f, false, false, -1f);
			base.Exit();
		}
	}

	/// <summary>
	/// A stamp from the character, with no timing. It keeps the base Update and IsEnd, so it is
	/// done as soon as IsEnd is polled, and all its visible work happens in Exit.
	/// </summary>
	public class RecvStamp : UI_ShareHouseMissionMsgCommand.CommandBase
	{
		protected string m_CharaTex;

		private string m_StampName = string.Empty;

		public override int ParseParam(string[] args)
		{
			int index = base.ParseParam(args);
			this.m_CharaTex = args[index];
			index++;
			this.m_StampName = args[index];
			index++;
			return index;
		}

		public override UI_ShareHouseMissionMsgItem Instantiate(UI_ShareHouseMissionMsgList owner)
		{
			GameObject itemObject = UnityEngine.Object.Instantiate<GameObject>(owner.OriginLeftItem);
			UI_ShareHouseMissionMsgItem item = itemObject.GetComponent<UI_ShareHouseMissionMsgItem>();
			item.gameObject.SetActive(true);
			item.Setup(UI_ShareHouseUtil.CreateCharacterIconPath(this.m_CharaTex), UI_ShareHouseMissionMsgItem.Type.Recv);
			item.SetupStamp(UI_ShareHouseUtil.CreateStampPath(this.m_StampName));
			return item;
		}

		public override void Exit()
		{
			this.m_Owner.EnableView();
			this.m_Owner.NextItem();
			Singleton<SoundManager>.I.PlaySplitSE(UI_ShareHouseMissionMsgList.RecvSeName, false, 0f, false, false, -1f);
			base.Exit();
		}
	}

	/// <summary>
	/// Same as RecvStamp, but it shows an emotion sprite name instead of a stamp texture.
	/// </summary>
	public class RecvEmotion : UI_ShareHouseMissionMsgCommand.CommandBase
	{
		protected string m_CharaTex;

		private string m_EmotionName = string.Empty;

		public override int ParseParam(string[] args)
		{
			int index = base.ParseParam(args);
			this.m_CharaTex = args[index];
			index++;
			this.m_EmotionName = args[index];
			index++;
			return index;
		}

		public override UI_ShareHouseMissionMsgItem Instantiate(UI_ShareHouseMissionMsgList owner)
		{
			GameObject itemObject = UnityEngine.Object.Instantiate<GameObject>(owner.OriginLeftItem);
			UI_ShareHouseMissionMsgItem item = itemObject.GetComponent<UI_ShareHouseMissionMsgItem>();
			item.gameObject.SetActive(true);
			item.Setup(UI_ShareHouseUtil.CreateCharacterIconPath(this.m_CharaTex), UI_ShareHouseMissionMsgItem.Type.Recv);
			item.SetupEmotion(UI_ShareHouseUtil.CreateEmotionName(this.m_EmotionName));
			return item;
		}

		public override void Exit()
		{
			this.m_Owner.EnableView();
			this.m_Owner.NextItem();
			Singleton<SoundManager>.I.PlaySplitSE(UI_ShareHouseMissionMsgList.RecvSeName, false, 0f, false, false, -1f);
			base.Exit();
		}
	}

	/// <summary>
	/// Set from args[1]. Any other string leaves the field at its default, Before.
	/// </summary>
	public enum Type
	{
		Before,
		After
	}

	/// <summary>
	/// Default step: no bubble, ends at once, can be skipped. Subclasses override only what they
	/// need.
	/// </summary>
	public class CommandBase
	{
		public UI_ShareHouseMissionMsgCommand.Type type;

		protected UI_ShareHouseMissionMsgList m_Owner;

		public virtual int ParseParam(string[] args)
		{
			// Parsing starts at index 1, the type slot. The returned index is the next unread
			// argument, which subclasses continue from.
			int index = 1;
			if (args.Length >= 2)
			{
				switch (args[index])
				{
				case "Before":
					this.type = UI_ShareHouseMissionMsgCommand.Type.Before;
					break;
				case "After":
					this.type = UI_ShareHouseMissionMsgCommand.Type.After;
					break;
				}
				index++;
			}
			return index;
		}

		public virtual UI_ShareHouseMissionMsgItem Instantiate(UI_ShareHouseMissionMsgList owner)
		{
			return null;
		}

		public virtual bool Skip()
		{
			return true;
		}

		public virtual void Enter(UI_ShareHouseMissionMsgList owner)
		{
			this.m_Owner = owner;
		}

		public virtual void Update(float deltaTime)
		{
		}

		public virtual bool IsEnd()
		{
			return true;
		}

		public virtual void Exit()
		{
		}
	}
}
