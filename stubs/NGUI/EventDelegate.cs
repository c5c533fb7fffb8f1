// Stand-in for the NGUI kit's EventDelegate: a callback, or a target component and method name.
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public partial class EventDelegate
{
	public delegate void Callback();

	[SerializeField] MonoBehaviour mTarget;
	[SerializeField] string mMethodName;
	public bool oneShot;
	Callback mCachedCallback;

	public EventDelegate() { }
	public EventDelegate(Callback call) { Set(call); }
	public EventDelegate(MonoBehaviour target, string methodName) { Set(target, methodName); }

	public MonoBehaviour target { get { return mTarget; } set { mTarget = value; mCachedCallback = null; } }
	public string methodName { get { return mMethodName; } set { mMethodName = value; mCachedCallback = null; } }
	public bool isValid { get { return mCachedCallback != null || (mTarget != null && !string.IsNullOrEmpty(mMethodName)); } }
	public bool isEnabled { get { return isValid && (mTarget == null || mTarget.enabled); } }

	void Set(Callback call)
	{
		mCachedCallback = call;
		if (call != null && call.Target is MonoBehaviour mb) { mTarget = mb; mMethodName = call.Method.Name; }
		else { mTarget = null; mMethodName = null; }
	}
	public void Set(MonoBehaviour target, string methodName)
	{
		mTarget = target;
		mMethodName = methodName;
		mCachedCallback = null;
	}

	public bool Execute()
	{
		if (mCachedCallback != null) { mCachedCallback(); return true; }
		if (mTarget == null || string.IsNullOrEmpty(mMethodName)) return false;
		// Only a method with no parameters is found here, while NGUI's EventDelegate can also call
		// methods that take parameters.
		var m = mTarget.GetType().GetMethod(mMethodName, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, System.Type.EmptyTypes, null);
		if (m == null) { Debug.LogError("EventDelegate: " + mTarget.GetType().Name + " has no method " + mMethodName); return false; }
		var result = m.Invoke(mTarget, null);
		if (result is System.Collections.IEnumerator routine) mTarget.StartCoroutine(routine);
		return true;
	}

	public override bool Equals(object obj)
	{
		if (obj == null) return !isValid;
		if (obj is Callback cb) return mCachedCallback == cb || (cb.Target as MonoBehaviour == mTarget && mTarget != null && cb.Method.Name == mMethodName);
		if (obj is EventDelegate d) return ReferenceEquals(this, d) || (mCachedCallback != null ? mCachedCallback == d.mCachedCallback : mTarget == d.mTarget && mMethodName == d.mMethodName);
		return false;
	}
	public override int GetHashCode() { return mMethodName == null ? 0 : mMethodName.GetHashCode(); }
	public override string ToString() { return mTarget == null ? (mCachedCallback == null ? "[delegate]" : mCachedCallback.Method.Name) : mTarget.GetType().Name + "." + mMethodName; }

	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		foreach (var d in list.ToArray())
		{
			if (d == null) continue;
			// An exception thrown here stops the rest of the list, while NGUI catches it, logs it
			// and goes on to the next delegate.
			d.Execute();
			if (d.oneShot) list.Remove(d);
		}
	}
	public static bool IsValid(List<EventDelegate> list)
	{
		if (list != null) foreach (var d in list) if (d != null && d.isValid) return true;
		return false;
	}
	/// <summary>
	/// A null list throws in these Set, Add and Remove methods, where NGUI's versions check for
	/// null first.
	/// </summary>
	public static EventDelegate Set(List<EventDelegate> list, Callback callback)
	{
		list.Clear();
		var d = new EventDelegate(callback);
		list.Add(d);
		return d;
	}
	public static void Set(List<EventDelegate> list, EventDelegate del) { list.Clear(); list.Add(del); }
	public static EventDelegate Add(List<EventDelegate> list, Callback callback) { return Add(list, callback, false); }
	public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot)
	{
		foreach (var d in list) if (d != null && d.Equals(callback)) return d;
		var nd = new EventDelegate(callback) { oneShot = oneShot };
		list.Add(nd);
		return nd;
	}
	public static void Add(List<EventDelegate> list, EventDelegate ev) { Add(list, ev, ev.oneShot); }
	public static void Add(List<EventDelegate> list, EventDelegate ev, bool oneShot)
	{
		foreach (var d in list) if (d != null && d.Equals(ev)) return;
		ev.oneShot = oneShot;
		list.Add(ev);
	}
	public static bool Remove(List<EventDelegate> list, Callback callback)
	{
		for (int i = 0; i < list.Count; i++) if (list[i] != null && list[i].Equals(callback)) { list.RemoveAt(i); return true; }
		return false;
	}
	public static bool Remove(List<EventDelegate> list, EventDelegate ev)
	{
		for (int i = 0; i < list.Count; i++) if (list[i] != null && list[i].Equals(ev)) { list.RemoveAt(i); return true; }
		return false;
	}
}
