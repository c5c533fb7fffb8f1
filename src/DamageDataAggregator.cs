/*
 * Turns hits into UI pop-ups. The static helpers borrow a pooled prefab copy, re-parent it under
 * the in-game UI's damage font root, and place it by projecting the hit's 3D position through the
 * 2D camera. The component, made once by Create, collects hits per victim id in AddDamage. Each
 * frame, Update ages every entry, and once an entry reaches AggregateTime it removes the entry and
 * shows one pop-up for it.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Makes the damage number pop-ups. With aggregation on, the hits a victim takes within
/// AggregateTime are added up and shown as one number with a hit count.
/// </summary>
public class DamageDataAggregator : MonoBehaviour
{
	public const float AggregateTime = 0.3f;

	private class Entry
	{
		public UI_IngameDamageFont.DamageFontParam first;
		public int total;
		public int elementTotal;
		public UI_IngameDamageFont.DamageFontParam element;
		public int hitCount;
		public DamageData.Efficacy efficacy;
		public float timer;
	}

	/// <summary>
	/// Keyed by victim id. An entry exists only from a victim's first hit in the window until
	/// Update flushes it.
	/// </summary>
	private readonly Dictionary<int, Entry> m_Entries = new Dictionary<int, Entry>();
	/// <summary>
	/// Reused every frame to hold the keys due for flushing, because the dictionary cannot be
	/// changed while it is being enumerated.
	/// </summary>
	private readonly List<int> m_Flush = new List<int>();

	public static DamageDataAggregator Create()
	{
		GameObject go = new GameObject("DamageDataAggregator");
		// It lives as long as the battle.
		if (Singleton<InGameManager>.IsValid())
		{
			go.transform.parent = Singleton<InGameManager>.I.transform;
		}
		return go.AddComponent<DamageDataAggregator>();
	}

	/// <summary>
	/// A point of the 3D field projected into the 2D UI world.
	/// </summary>
	public static Vector3 ToUIPosition(Vector3 fieldPosition)
	{
		Camera camera3D = Singleton<CameraManager>.I.root3D;
		Camera camera2D = Singleton<CameraManager>.I.root2D;
		if (camera3D == null || camera2D == null)
		{
			// Without both cameras the field position comes back unchanged, so callers still get a
			// position, though in field units.
			return fieldPosition;
		}
		Vector3 screen = camera3D.WorldToScreenPoint(fieldPosition);
		// A point behind the camera comes out mirrored.
		if (screen.z < 0f)
		{
			screen *= -1f;
		}
		// Depth is dropped so that only the screen x and y decide the point the 2D camera gives
		// back.
		screen.z = 0f;
		return camera2D.ScreenToWorldPoint(screen);
	}

	private static T Borrow<T>(string path) where T : Component
	{
		// The prefab is loaded by path on every call and the copy comes from the cache manager.
		// Null comes back if the pool gives none or the copy has no T.
		GameObject prefab = Resources.Load(path) as GameObject;
		CachedObject obj = Singleton<CachedObjectManager>.I.BorrowObject(prefab);
		if (obj == null)
		{
			return null;
		}
		T font = obj.GetComponent<T>();
		// Without a running in-game UI, the copy keeps whatever parent and scale the pool left it
		// with.
		if (font != null && Singleton<InGameManager>.IsValid() && Singleton<InGameManager>.I.InGameUI != null)
		{
			font.transform.parent = Singleton<InGameManager>.I.InGameUI.damageFontRoot;
			font.transform.localScale = Vector3.one;
		}
		return font;
	}

	private static float PanelWidth()
	{
		if (Singleton<InGameManager>.IsValid() && Singleton<InGameManager>.I.InGameUI != null)
		{
			return Singleton<InGameManager>.I.InGameUI.panelWidth;
		}
		return 600f;
	}

	public static DamageFont CreateDamageText(UI_IngameDamageFont.DamageFontParam param)
	{
		DamageFont font = Borrow<DamageFont>("Common/Prefabs/DamageFont");
		if (font == null)
		{
			return null;
		}
		Vector3 position = ToUIPosition(param.fontStartPosition);
		font.transform.position = position;
		font.panelWidth = PanelWidth();
		font.Setup(param.isPlus, param.damage_value, position, param.attacker_pos, param.offset2D, param.damageEfficacy, param.fontColorType, param.isDigitAggregate);
		return font;
	}

	public static void DrawCritical(Vector3 position)
	{
		CriticalFont font = Borrow<CriticalFont>("Common/Prefabs/CriticalFont");
		if (font != null)
		{
			font.Play(ToUIPosition(position));
		}
	}

	public static void DrawWeakResistFont(Vector3 position, DamageData.WeakResistType weakResist, Refer.WeaponAttribute weaponAttribute)
	{
		// The resist pop-up and the weak pop-up are separate prefabs.
		string path = weakResist.ToString().Contains("Resist") ? "Common/Prefabs/ResistFont" : "Common/Prefabs/WeakFont";
		WeakResistFont font = Borrow<WeakResistFont>(path);
		if (font != null)
		{
			font.Play(ToUIPosition(position), weakResist, weaponAttribute);
		}
	}

	/// <summary>
	/// Adds a hit to the victim's running total. The first hit's positions and colour are kept;
	/// the strongest efficacy of the hits is shown.
	/// </summary>
	public void AddDamage(UI_IngameDamageFont.DamageFontParam param, UI_IngameDamageFont.DamageFontParam elementParam)
	{
		Entry entry;
		if (!m_Entries.TryGetValue(param.victimId, out entry))
		{
			// The timer starts at zero here and later hits never reset it, so the window runs from
			// the first hit. Hits at 0, 0.1 and 0.25 s show as one number with a counter of 3, and
			// a hit at 0.35 s starts a new entry.
			entry = new Entry();
			entry.first = param;
			entry.efficacy = param.damageEfficacy;
			m_Entries.Add(param.victimId, entry);
		}
		entry.total += param.damage_value;
		entry.hitCount++;
		// Efficacy is compared by its integer value, so the member with the larger number wins.
		if ((int)param.damageEfficacy > (int)entry.efficacy)
		{
			entry.efficacy = param.damageEfficacy;
		}
		if (elementParam != null)
		{
			entry.elementTotal += elementParam.damage_value;
			// Element damage is summed, but only the last element hit's parameters are kept, for
			// its colour and digit setting.
			entry.element = elementParam;
		}
	}

	private void Update()
	{
		if (m_Entries.Count == 0)
		{
			return;
		}
		m_Flush.Clear();
		foreach (KeyValuePair<int, Entry> pair in m_Entries)
		{
			pair.Value.timer += Time.deltaTime;
			if (pair.Value.timer >= AggregateTime)
			{
				m_Flush.Add(pair.Key);
			}
		}
		for (int i = 0; i < m_Flush.Count; i++)
		{
			Entry entry = m_Entries[m_Flush[i]];
			// The entry is removed before Show, so it is dropped even if no pop-up could be
			// borrowed.
			m_Entries.Remove(m_Flush[i]);
			Show(entry);
		}
	}

	private void Show(Entry entry)
	{
		AggregateDamageFont font = Borrow<AggregateDamageFont>("Common/Prefabs/AggregateDamageFont");
		if (font == null)
		{
			return;
		}
		UI_IngameDamageFont.DamageFontParam first = entry.first;
		Vector3 position = ToUIPosition(first.fontStartPosition);
		font.transform.position = position;
		font.panelWidth = PanelWidth();
		font.SetupNormal(entry.total, position, first.attacker_pos, first.offset2D, entry.efficacy, first.fontColorType, first.isDigitAggregate, first.isCriticalAggregate);
		if (entry.element != null && entry.elementTotal > 0)
		{
			// The element number always uses Normal efficacy and is shown only when its sum is
			// above zero.
			font.SetupElement(entry.elementTotal, DamageData.Efficacy.Normal, entry.element.fontColorType, entry.element.isDigitAggregate);
		}
		// A single hit shows no counter.
		if (entry.hitCount > 1)
		{
			font.SetupHitCounter(entry.hitCount);
		}
	}
}
