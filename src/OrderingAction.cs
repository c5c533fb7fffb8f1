using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A named ordering action: the messages it sends to the actor when an action event runs it. Each
/// message names a function and the types of the arguments it takes from the event's arguments,
/// in order; a message with one argument gets the value itself, with more an object array.
/// </summary>
[System.Serializable]
public class OrderingAction
{
	[System.Serializable]
	public class Message
	{
		public string functionName = string.Empty;
		/// <summary>"int", "float", "bool", "string" or "Vector3" (three numbers).</summary>
		public List<string> argTypes = new List<string>();
	}

	public string name = string.Empty;
	public List<Message> messageList = new List<Message>();

	public void OnExec(GameObject target, object[] args)
	{
		if (target == null)
		{
			return;
		}
		int index = 0;
		foreach (Message msg in messageList)
		{
			object[] values = ReadArgs(msg, args, ref index);
			if (values.Length == 0)
			{
				target.SendMessage(msg.functionName, SendMessageOptions.DontRequireReceiver);
			}
			else if (values.Length == 1)
			{
				target.SendMessage(msg.functionName, values[0], SendMessageOptions.DontRequireReceiver);
			}
			else
			{
				target.SendMessage(msg.functionName, values, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	/// <summary>The arguments this action passes to functionName, when it sends it.</summary>
	public bool FindFunctionArgs(string functionName, object[] args, ref List<object> outArgs)
	{
		int index = 0;
		foreach (Message msg in messageList)
		{
			object[] values = ReadArgs(msg, args, ref index);
			if (msg.functionName == functionName)
			{
				outArgs = new List<object>(values);
				return true;
			}
		}
		return false;
	}

	/// <summary>The projectile weapons a shooting message of this action fires (int arguments naming weapon ids).</summary>
	public IEnumerable<GlobalDataManager.ProjectileWeapon> GetProjectileWeapons(Message msg, OrderingActionTable.Executer executer)
	{
		List<GlobalDataManager.ProjectileWeapon> ret = new List<GlobalDataManager.ProjectileWeapon>();
		if (!msg.functionName.StartsWith("Shoot"))
		{
			return ret;
		}
		List<object> values = null;
		if (!FindFunctionArgs(msg.functionName, executer.args.ToArray(), ref values))
		{
			return ret;
		}
		foreach (object value in values)
		{
			if (value is int)
			{
				GlobalDataManager.ProjectileWeapon weapon = Singleton<ProjectileWeaponManager>.I.GetProjectileWeapon((int)value);
				if (weapon != null)
				{
					ret.Add(weapon);
				}
			}
		}
		return ret;
	}

	private static object[] ReadArgs(Message msg, object[] args, ref int index)
	{
		object[] values = new object[msg.argTypes.Count];
		for (int i = 0; i < values.Length; i++)
		{
			string raw = (args != null && index < args.Length && args[index] != null) ? System.Convert.ToString(args[index], System.Globalization.CultureInfo.InvariantCulture) : string.Empty;
			index++;
			values[i] = Convert(msg.argTypes[i], raw);
		}
		return values;
	}

	private static object Convert(string type, string raw)
	{
		System.Globalization.CultureInfo inv = System.Globalization.CultureInfo.InvariantCulture;
		switch (type)
		{
		case "int":
			int i;
			int.TryParse(raw, System.Globalization.NumberStyles.Integer, inv, out i);
			return i;
		case "float":
			float f;
			float.TryParse(raw, System.Globalization.NumberStyles.Float, inv, out f);
			return f;
		case "bool":
			return raw == "1" || raw.ToLower() == "true";
		case "Vector3":
			string[] parts = raw.Split(',');
			float x = 0f, y = 0f, z = 0f;
			if (parts.Length > 0) float.TryParse(parts[0], System.Globalization.NumberStyles.Float, inv, out x);
			if (parts.Length > 1) float.TryParse(parts[1], System.Globalization.NumberStyles.Float, inv, out y);
			if (parts.Length > 2) float.TryParse(parts[2], System.Globalization.NumberStyles.Float, inv, out z);
			return new Vector3(x, y, z);
		}
		return raw;
	}
}
