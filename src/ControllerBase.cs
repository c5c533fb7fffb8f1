using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of the controllers that drive a character (the user's touch, the network, the AI). Each
/// frame it senses the characters around its owner and updates the owner's hate, unless it is
/// told to stop thinking.
/// </summary>
public class ControllerBase : MonoBehaviour
{
	public bool isStopThinking;
	// Set while the owner's target is fixed from outside; the owner's hate does not pick a target.
	public bool isStopTargeting;

	protected Character owner;
	protected Character leaderCharacter;
	protected List<Character> insideCharacters = new List<Character>();
	protected List<Character> friends = new List<Character>();

	/// <summary>The controller added last to a character drives it (a helper's AI over the one it was popped with).</summary>
	protected virtual void Awake()
	{
		owner = GetComponent<Character>();
		if (owner != null)
		{
			owner.controller = this;
		}
	}

	protected virtual void Update()
	{
		if (owner == null || isStopThinking || owner.IsDead())
		{
			return;
		}
		UpdateSensorInside();
		UpdateHate();
	}

	/// <summary>
	/// The party members (and their allies) the owner fights with.
	/// </summary>
	public void SetFriends(List<Character> friendList)
	{
		friends = new List<Character>(friendList);
	}

	/// <summary>
	/// The character the owner follows (the character the user operates).
	/// </summary>
	public virtual void SetLeaderCharacter(Character leader)
	{
		leaderCharacter = leader;
	}

	/// <summary>
	/// Collects into insideCharacters the characters the owner senses; a plain controller senses
	/// nothing.
	/// </summary>
	protected virtual void UpdateSensorInside()
	{
	}

	/// <summary>
	/// Drops gone or dead characters from the owner's hate and, when the owner has no living
	/// target, makes the first hated character its target.
	/// </summary>
	protected virtual void UpdateHate()
	{
		for (int i = owner.HateMap.Count - 1; i >= 0; --i)
		{
			StageObject key = owner.HateMap[i].Key;
			if (key == null || key.IsDead())
			{
				owner.RemoveFromHateMap(key);
			}
		}
		if (!isStopTargeting && (owner.targetObject == null || owner.targetObject.IsDead()) && owner.HateMap.Count > 0)
		{
			owner.SetTargetObject(owner.HateMap[0].Key);
		}
	}

	/// <summary>
	/// Called when the owner becomes idle.
	/// </summary>
	public virtual void OnIdle()
	{
	}

	/// <summary>
	/// Whether the owner may start the action (an action skill when isSkill) now.
	/// </summary>
	public virtual bool IsEnableAction(bool isSkill, int actionId)
	{
		return owner != null && !owner.IsDead() && !isStopThinking && enabled;
	}

	/// <summary>
	/// Whether a user's touch drives the owner.
	/// </summary>
	public virtual bool IsUser()
	{
		return false;
	}
}
