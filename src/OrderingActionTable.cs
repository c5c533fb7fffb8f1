using System.Collections.Generic;
using UnityEngine;

/// <summary>The ordering actions an action table's events can run, by name.</summary>
[System.Serializable]
public class OrderingActionTable
{
	/// <summary>An event's call of an ordering action, with the raw arguments it passes.</summary>
	[System.Serializable]
	public class Executer
	{
		public string name = string.Empty;
		public List<object> args = new List<object>();
	}

	public List<OrderingAction> actionList = new List<OrderingAction>();

	public OrderingAction this[string name]
	{
		get { return GetAction(name); }
	}

	public OrderingAction GetAction(string name)
	{
		for (int i = 0; i < actionList.Count; i++)
		{
			if (actionList[i].name == name)
			{
				return actionList[i];
			}
		}
		return null;
	}

	/// <summary>Runs the event's actions on target; nothing runs while the actor disables them.</summary>
	public void OnExec(List<Executer> actions, GameObject target, bool isEnableExecAction)
	{
		if (!isEnableExecAction || actions == null)
		{
			return;
		}
		foreach (Executer e in actions)
		{
			OrderingAction oa = GetAction(e.name);
			if (oa != null)
			{
				oa.OnExec(target, e.args.ToArray());
			}
		}
	}

	/// <summary>The int argument at argIndex of every call of functionName among the actions.</summary>
	public List<int> GetIntArgs(List<Executer> actions, string functionName, int argIndex)
	{
		List<int> ret = new List<int>();
		foreach (object value in GetArgs(actions, functionName, argIndex))
		{
			if (value is int)
			{
				ret.Add((int)value);
			}
		}
		return ret;
	}

	public List<string> GetStringArgs(List<Executer> actions, string functionName, int argIndex)
	{
		List<string> ret = new List<string>();
		foreach (object value in GetArgs(actions, functionName, argIndex))
		{
			if (value is string)
			{
				ret.Add((string)value);
			}
		}
		return ret;
	}

	private List<object> GetArgs(List<Executer> actions, string functionName, int argIndex)
	{
		List<object> ret = new List<object>();
		foreach (Executer e in actions)
		{
			OrderingAction oa = GetAction(e.name);
			List<object> args = null;
			if (oa != null && oa.FindFunctionArgs(functionName, e.args.ToArray(), ref args) && argIndex < args.Count)
			{
				ret.Add(args[argIndex]);
			}
		}
		return ret;
	}
}
