using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One segment of an action: a motion played for a given time and the events timed inside it
/// (a hit box, an effect, a sound and ordering actions sent to the actor).
/// </summary>
[System.Serializable]
public class ActionObject
{
	/// <summary>A hit box an event opens: which hit of the attack, its shape and how long it stays.</summary>
	[System.Serializable]
	public class Hit
	{
		/// <summary>Shape of the box ("box"); empty means the event opens no hit.</summary>
		public string type = string.Empty;
		/// <summary>Order number of the attack's hit this box applies.</summary>
		public int hitId;
		public string boneName = string.Empty;
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;
		public float lifeTime = 0.1f;
	}

	[System.Serializable]
	public class Effect
	{
		public int id = -1;
		public bool onoff = true;
		public string parent = string.Empty;
		public Vector3 offset = Vector3.zero;
		public Vector3 rotate = Vector3.zero;
		public Vector3 scale = Vector3.one;
		public bool isDependPosition = true;
		public bool isDependRotation = true;
		public bool isDependScale = true;
	}

	[System.Serializable]
	public class Event
	{
		public float time;
		public Hit hit = new Hit();
		public Effect effect = new Effect();
		public string seID = string.Empty;
		public List<OrderingActionTable.Executer> actions = new List<OrderingActionTable.Executer>();

		/// <summary>An effect event that starts an effect (rather than only stopping one).</summary>
		public bool HasExecutiveEffect()
		{
			return effect != null && effect.id >= 0 && effect.onoff;
		}
	}

	public string m_name = string.Empty;
	public string animeName = string.Empty;
	public float animeSpeed = 1f;
	public float time;
	public List<Event> events = new List<Event>();

	private float currentTime;
	private float prevTime = -1f;
	private bool isAnimeStarted;

	public void CopyFrom(OrderingActionTable table, ActionObject src)
	{
		m_name = src.m_name;
		animeName = src.animeName;
		animeSpeed = src.animeSpeed;
		time = src.time;
		events = new List<Event>(src.events);
		currentTime = 0f;
		prevTime = -1f;
		isAnimeStarted = false;
	}

	/// <summary>Moves the local time; GetCurrentEvents then returns what this step passed over.</summary>
	public void UpdateTime(float localTime)
	{
		if (localTime < currentTime)
		{
			prevTime = -1f;
			isAnimeStarted = false;
		}
		else
		{
			prevTime = currentTime;
			if (prevTime == 0f && !isAnimeStarted)
			{
				prevTime = -1f;
			}
		}
		currentTime = localTime;
	}

	/// <summary>Events after the previous local time up to the current one.</summary>
	public List<Event> GetCurrentEvents()
	{
		List<Event> ret = new List<Event>();
		for (int i = 0; i < events.Count; i++)
		{
			if (events[i].time > prevTime && events[i].time <= currentTime)
			{
				ret.Add(events[i]);
			}
		}
		prevTime = currentTime;
		return ret;
	}

	/// <summary>Events from start (inclusive) to end (exclusive) of the local time.</summary>
	public List<Event> GetEvents(float start, float end)
	{
		List<Event> ret = new List<Event>();
		for (int i = 0; i < events.Count; i++)
		{
			if (events[i].time >= start && events[i].time < end)
			{
				ret.Add(events[i]);
			}
		}
		return ret;
	}

	/// <summary>The local time one frame on at the given speed.</summary>
	public float GetAddDeltaTime(float localTime, float mul)
	{
		return localTime + Time.deltaTime * mul;
	}

	/// <summary>Starts the segment's motion on the actor the first time the segment runs.</summary>
	public void UpdateAnime(Character owner)
	{
		if (isAnimeStarted)
		{
			return;
		}
		isAnimeStarted = true;
		PlayAnime(owner, 0f);
	}

	public void ResumeAnime(Character owner, float localTime)
	{
		isAnimeStarted = true;
		PlayAnime(owner, localTime);
	}

	private void PlayAnime(Character owner, float localTime)
	{
		if (owner == null || string.IsNullOrEmpty(animeName))
		{
			return;
		}
		Animation anim = owner.GetComponentInChildren<Animation>();
		if (anim == null)
		{
			return;
		}
		// the action's motion is loaded with it the first time it plays
		if (anim[animeName] == null && Singleton<CharacterManager>.IsValid())
		{
			anim.AddClip(Singleton<CharacterManager>.I.LoadCharacterAnimation(animeName), animeName);
		}
		anim.CrossFade(animeName);
		AnimationState state = anim[animeName];
		if (state != null)
		{
			state.time = localTime;
			state.speed = animeSpeed;
		}
	}

	public List<int> GetEffectIds(OrderingActionTable table)
	{
		List<int> ret = new List<int>();
		for (int i = 0; i < events.Count; i++)
		{
			if (events[i].effect != null && events[i].effect.id >= 0)
			{
				ret.Add(events[i].effect.id);
			}
			if (table != null)
			{
				ret.AddRange(table.GetIntArgs(events[i].actions, "PlayEffectAction", 0));
			}
		}
		return ret;
	}

	public List<int> GetBulletPrefabIds(OrderingActionTable table)
	{
		List<int> ret = new List<int>();
		if (table == null)
		{
			return ret;
		}
		for (int i = 0; i < events.Count; i++)
		{
			foreach (OrderingActionTable.Executer e in events[i].actions)
			{
				OrderingAction oa = table[e.name];
				if (oa == null)
				{
					continue;
				}
				foreach (OrderingAction.Message msg in oa.messageList)
				{
					foreach (GlobalDataManager.ProjectileWeapon weapon in oa.GetProjectileWeapons(msg, e))
					{
						ret.Add(weapon.burretId);
					}
				}
			}
		}
		return ret;
	}

	public void GetSeNameList(OrderingActionTable table, List<string> o_seNameList)
	{
		for (int i = 0; i < events.Count; i++)
		{
			string se = events[i].seID;
			if (!string.IsNullOrEmpty(se) && se != "-1" && !o_seNameList.Contains(se))
			{
				o_seNameList.Add(se);
			}
		}
	}

	public void GetBgmNameList(OrderingActionTable table, List<string> o_bgmNameList)
	{
		AddStringArgs(table, "PlayBGM", o_bgmNameList);
	}

	public void GetImagePathList(OrderingActionTable table, List<string> o_ImagePathList)
	{
		AddStringArgs(table, "ShowCutIn", o_ImagePathList);
	}

	public void GetCameraAnimationNameList(OrderingActionTable table, List<string> o_cameraAnimeNameList)
	{
		AddStringArgs(table, "PlayCameraAnimation", o_cameraAnimeNameList);
	}

	private void AddStringArgs(OrderingActionTable table, string functionName, List<string> list)
	{
		if (table == null)
		{
			return;
		}
		for (int i = 0; i < events.Count; i++)
		{
			foreach (string name in table.GetStringArgs(events[i].actions, functionName, 0))
			{
				if (!string.IsNullOrEmpty(name) && !list.Contains(name))
				{
					list.Add(name);
				}
			}
		}
	}
}
