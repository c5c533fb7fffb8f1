using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs an AI asset on a character. The asset set by AIControllerBase (originalController) is
/// copied into controller so that each character writes its own parameters; the flags the game
/// sets (for example the anger of a monster) are kept here by name.
/// </summary>
public class AIRuntimeController : MonoBehaviour
{
	public const string DEFAULT_STATE_NAME = "Default";
	public const string IDLE_STATE_NAME = "Idle";

	/// <summary>The shared asset this runner was given.</summary>
	public AIController originalController;

	/// <summary>This character's own copy of the asset.</summary>
	public AIController controller;

	/// <summary>Called each time the character becomes idle and the AI is asked to choose again.</summary>
	public Action<AIRuntimeController> onIdle;

	private Dictionary<string, bool> m_Bools = new Dictionary<string, bool>();
	private string m_StateName = DEFAULT_STATE_NAME;
	private int m_IdleCount;

	public string StateName
	{
		get { return m_StateName; }
	}

	/// <summary>How many times the AI was woken from idle since its last reset.</summary>
	public int IdleCount
	{
		get { return m_IdleCount; }
	}

	/// <summary>Copies the original asset for this character and starts it from its default state.</summary>
	public void SetAIController()
	{
		if (originalController != null)
		{
			controller = UnityEngine.Object.Instantiate(originalController);
		}
		else
		{
			controller = null;
		}
		SetDefaultState();
	}

	/// <summary>The character became idle: the AI moves to its idle state and chooses again.</summary>
	public void InvokeIdle()
	{
		if (controller == null)
		{
			return;
		}
		m_StateName = IDLE_STATE_NAME;
		++m_IdleCount;
		if (onIdle != null)
		{
			onIdle(this);
		}
	}

	/// <summary>Back to the default state with every flag cleared.</summary>
	public void SetDefaultState()
	{
		m_StateName = DEFAULT_STATE_NAME;
		m_IdleCount = 0;
		m_Bools.Clear();
	}

	public void SetBool(string name, bool value)
	{
		if (string.IsNullOrEmpty(name))
		{
			return;
		}
		m_Bools[name] = value;
	}

	/// <summary>The flag of that name; false while it was never set.</summary>
	public bool GetBool(string name)
	{
		bool value;
		return name != null && m_Bools.TryGetValue(name, out value) && value;
	}

	public AISystem.Parameter GetParameter(string name)
	{
		return controller != null ? controller.GetParameter(name) : null;
	}
}
