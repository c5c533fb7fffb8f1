/*
 * Drives an in-game item gauge that fills as items are caught and switches into a "max" state with
 * an effect and listener callbacks. A two-state machine (normal and max) lives in m_StateContext;
 * Setup installs the normal state and UpdateStateContext must be called each frame to advance it.
 * Entering max fills the gauge and spawns the max effect, and leaving it empties the gauge and
 * removes the effect. In synchronized co-op only the room owner changes state.
 */
using System;
using UnityEngine;

public class UI_IngameItemGauge : QuestTypeEventListener
{
	public abstract class ItemGaugeState : StateBase<UI_IngameItemGauge>
	{
		public abstract bool IsGaugeMax();

		protected ItemGaugeState(UI_IngameItemGauge owner)
			: base(owner)
		{
		}
	}

	public class ItemGaugeNormalState : ItemGaugeState
	{
		public ItemGaugeNormalState(UI_IngameItemGauge owner)
			: base(owner)
		{
		}

		public override bool IsGaugeMax()
		{
			return false;
		}

		/// <summary>
		/// Switches to max once the gauge reaches a positive maximum; a max of 0 keeps the gauge in
		/// the normal state forever.
		/// </summary>
		public override IState Update()
		{
			if (owner.MaxGauge > 0f && owner.Gauge >= owner.MaxGauge && (!CoopManager.IsSynchronize || Singleton<CoopManager>.I.IsRoomOwner()))
			{
				return new ItemGaugeMaxState(owner);
			}
			return this;
		}
	}

	public class ItemGaugeMaxState : ItemGaugeState
	{
		public ItemGaugeMaxState(UI_IngameItemGauge owner)
			: base(owner)
		{
		}

		public override bool IsGaugeMax()
		{
			return true;
		}

		public override IState Update()
		{
			// Leaves max only when something else drives the gauge down to 0 or below, e.g.
			// ResetGauge.
			if (owner.Gauge <= 0f && (!CoopManager.IsSynchronize || Singleton<CoopManager>.I.IsRoomOwner()))
			{
				return new ItemGaugeNormalState(owner);
			}
			return this;
		}

		/// <summary>
		/// StartGaugeMax runs before the listener hears OnGaugeFilled, so the gauge is already full
		/// when the listener is told.
		/// </summary>
		public override void OnEnter(IState prev_state)
		{
			owner.StartGaugeMax();
			if (owner.GaugeEventListner != null)
			{
				owner.GaugeEventListner.OnGaugeFilled();
			}
		}

		public override void OnExit(IState next_state)
		{
			owner.EndGaugeMax();
			if (owner.GaugeEventListner != null)
			{
				owner.GaugeEventListner.OnGaugeEmpty();
			}
		}
	}

	[SerializeField]
	protected Transform rootObj;

	[SerializeField]
	protected UISprite scoreBar;

	[SerializeField]
	protected AnimationCurve scoreBarCurve;

	[SerializeField]
	protected Animation gaugeAddAnimation;

	[SerializeField]
	protected Transform gaugeMaxRoot;

	[SerializeField]
	protected GameObject itemTargetObject;

	[SerializeField]
	protected GameObject gaugeMaxObj;

	private GameObject m_gaugeMaxObj;

	private float m_MaxGauge;

	private float m_Gauge;

	private float m_addValue;

	private IItemGaugeEventListner m_gaugeEventListner;

	/// <summary>
	/// When set, catching an item calls this instead of adding to the gauge.
	/// </summary>
	private Action<Character> onGetItemCallBack;

	private readonly IStateContext m_StateContext = new StateContext<UI_IngameItemGauge>();

	public float MaxGauge
	{
		get
		{
			return m_MaxGauge;
		}
	}

	public float Gauge
	{
		get
		{
			return m_Gauge;
		}
	}

	public float SetAddValue
	{
		set
		{
			m_addValue = value;
		}
	}

	public IStateContext StateContext
	{
		get
		{
			return m_StateContext;
		}
	}

	public IItemGaugeEventListner GaugeEventListner
	{
		get
		{
			return m_gaugeEventListner;
		}
	}

	public GameObject GetEventObject()
	{
		return itemTargetObject;
	}

	/// <summary>
	/// Pass isEventController true to skip Setup, which leaves the state machine without a state
	/// until Setup is called elsewhere.
	/// </summary>
	public void GaugeSetup(Action<Character> onGetItemAction, bool isEventController = false)
	{
		if (!isEventController)
		{
			Setup(null);
		}
		if (Singleton<InGameManager>.IsValid())
		{
			Singleton<InGameManager>.I.CreateQuestTypeEventListener();
			Singleton<InGameManager>.I.QuestTypeEventController.SetupExtend(null, base.gameObject);
		}
		onGetItemCallBack = onGetItemAction;
	}

	public override void Setup(QuestGenerateModel.Param generate)
	{
		if (Singleton<InGameManager>.IsValid())
		{
			base.gameObject.transform.SetParent(Singleton<InGameManager>.I.InGameUI.transform, false);
		}
		SetupStateContext();
	}

	private void SetupStateContext()
	{
		m_StateContext.SetState(new ItemGaugeNormalState(this), true);
	}

	public void SetGaugeMax(float value)
	{
		m_MaxGauge = value;
	}

	/// <summary>
	/// Only characters that implement the listener interface replace it; otherwise the previous
	/// listener stays.
	/// </summary>
	public void SetEnemy(Character enemy)
	{
		if (enemy is IItemGaugeEventListner)
		{
			m_gaugeEventListner = enemy as IItemGaugeEventListner;
		}
	}

	public void UpdateStateContext()
	{
		m_StateContext.Update();
	}

	public override void OnHandnessTypeChanged(InGameEventChangeHandednessType ev)
	{
		Vector3 localPosition = rootObj.localPosition;
		// Left-handed layout shifts the root 60 units right; right-handed puts it back at 0.
		localPosition.x = ((!ev.IsLeft) ? 0 : 60);
		rootObj.localPosition = localPosition;
	}

	/// <summary>
	/// Clamps into 0..max, e.g. max 100, gauge 90, value 25 gives 100; only positive values replay
	/// the add animation.
	/// </summary>
	public void AddGauge(float value)
	{
		if (!(MaxGauge <= 0f))
		{
			m_Gauge = Mathf.Max(0f, Mathf.Min(m_Gauge + value, m_MaxGauge));
			DrawGauge();
			if (!(value <= 0f) && gaugeAddAnimation != null)
			{
				gaugeAddAnimation.Stop();
				gaugeAddAnimation.Play();
			}
		}
	}

	/// <summary>
	/// Caps the value only from above.
	/// </summary>
	public void SetGauge(float value)
	{
		if (value > m_MaxGauge)
		{
			value = m_MaxGauge;
		}
		m_Gauge = value;
		DrawGauge();
	}

	public void ResetGauge()
	{
		m_Gauge = 0f;
		FinishGaugeMaxEffect();
		DrawGauge();
	}

	private void DrawGauge()
	{
		if (!(MaxGauge <= 0f))
		{
			// The bar is drawn inverted: with a linear curve, 25 of 100 gives a fill of 0.75.
			float curvedRatio = scoreBarCurve.Evaluate(m_Gauge / m_MaxGauge);
			if (scoreBar != null)
			{
				scoreBar.fillAmount = 1f - curvedRatio;
			}
		}
	}

	public void DropItem(string path, Vector3 dropPos)
	{
		GameObject dropObject = UnityEngine.Object.Instantiate(Singleton<ResourceManager>.I.Load(path)) as GameObject;
		dropObject.transform.position = dropPos;
		dropObject.transform.rotation = Quaternion.identity;
		dropObject.transform.parent = Singleton<InGameManager>.I.objectRoot.transform;
		global::DropItem dropItem = dropObject.GetComponent<global::DropItem>();
		if (dropItem != null)
		{
			// The item id carries the current gauge value truncated to an int.
			dropItem.m_Item = new Item
			{
				type = Refer.ItemType.EventPoint,
				name = string.Empty,
				id = (int)Gauge
			};
			dropItem.SetState = global::DropItem.State.Idle;
		}
	}

	public override void OnCatchItem(Item value)
	{
		if (onGetItemCallBack != null)
		{
			// The callback is always given a null character.
			onGetItemCallBack(null);
		}
		else
		{
			AddGauge(m_addValue);
		}
	}

	public void StartGaugeMax()
	{
		m_Gauge = m_MaxGauge;
		FinishGaugeMaxEffect();
		// The previous effect is destroyed first, so at most one max effect exists at a time.
		m_gaugeMaxObj = (GameObject)UnityEngine.Object.Instantiate(gaugeMaxObj);
		m_gaugeMaxObj.transform.parent = gaugeMaxRoot;
		m_gaugeMaxObj.transform.localScale = Vector3.one;
		m_gaugeMaxObj.transform.localPosition = Vector3.zero;
	}

	public void EndGaugeMax()
	{
		m_Gauge = 0f;
		FinishGaugeMaxEffect();
	}

	private void FinishGaugeMaxEffect()
	{
		if (m_gaugeMaxObj != null)
		{
			UnityEngine.Object.Destroy(m_gaugeMaxObj);
			m_gaugeMaxObj = null;
		}
	}
}
