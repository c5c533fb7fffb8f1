using System;
using System.Collections.Generic;
using UnityEngine;

namespace SoulBoard
{
	/// <summary>
	/// The limit break part of the soul board, as the board's menu drives it.
	/// </summary>
	public interface ILimitBreakController
	{
		void Setup(UnitModel.Param unit, List<DeckExceedModel.ExceedCost> costs);
		void Close();
		void Destroy();
	}

	/// <summary>Request body of a limit break.</summary>
	public class LimitBreakSendParam
	{
		public string ucId;
		public int nowCrystal;
	}

	/// <summary>
	/// What the limit break view shows besides the unit: the parameters each limit break adds and
	/// whether this one also gives a rainbow ticket.
	/// </summary>
	public class LimitBreakModel
	{
		public List<DeckExceedModel.ExceedAddParam> ExceedAddParams { get; private set; }
		public bool CanGetRainbowTicket { get; private set; }

		public void SetExceedAddParams(List<DeckExceedModel.ExceedAddParam> addParams)
		{
			ExceedAddParams = addParams;
		}

		public void SetCanGetRainbowTicket(bool canGet)
		{
			CanGetRainbowTicket = canGet;
		}
	}

	/// <summary>
	/// Limit break of a unit: shows the cost and, on OK, sends the limit break. Success reports the
	/// reply and the limit break count before it; cancel reports nothing.
	/// </summary>
	public class LimitBreakController : ILimitBreakController
	{
		private LimitBreakModel m_Model;
		private LimitBreakView m_View;
		private UI_UnitEnhanceTreeMenuWindowBase m_ParameterWindow;
		private Action m_OnCancel;
		private Action<DeckExceedModel, int> m_OnSucceed;
		private UnitModel.Param m_Unit;

		public LimitBreakModel Model { get { return m_Model; } }
		public LimitBreakView View { get { return m_View; } }

		public void SetModel(LimitBreakModel model)
		{
			m_Model = model;
		}

		public void CreateLimitBreakView(Transform parent)
		{
			var viewObject = UnityEngine.Object.Instantiate(Resources.Load("UI/Prefabs/SoulBoard/LimitBreakView")) as GameObject;
			viewObject.transform.parent = parent;
			viewObject.transform.localPosition = Vector3.zero;
			viewObject.transform.localScale = Vector3.one;
			m_View = viewObject.GetComponent<LimitBreakView>() ?? viewObject.AddComponent<LimitBreakView>();
			m_View.m_OnOK = RequestLimitBreak;
			m_View.m_OnCancel = () => Util.SafeInvoke(m_OnCancel);
		}

		public void SetParameterWindow(UI_UnitEnhanceTreeMenuWindowBase window)
		{
			m_ParameterWindow = window;
		}

		public void SetOnCancelCallback(Action onCancel)
		{
			m_OnCancel = onCancel;
		}

		public void SetOnSucceedLimitBreakCallback(Action<DeckExceedModel, int> onSucceed)
		{
			m_OnSucceed = onSucceed;
		}

		public void Setup(UnitModel.Param unit, List<DeckExceedModel.ExceedCost> costs)
		{
			m_Unit = unit;
			m_View.Show(unit, costs, m_Model != null && m_Model.CanGetRainbowTicket);
			if (m_ParameterWindow != null)
			{
				m_ParameterWindow.SetUnit(unit);
			}
		}

		private void RequestLimitBreak()
		{
			int before = m_Unit.Card.exceedCnt;
			if (before >= m_Unit.Card.exceedMaxCnt)
			{
				return;
			}
			var param = new LimitBreakSendParam();
			param.ucId = m_Unit.ucId;
			param.nowCrystal = Singleton<GlobalDataManager>.I.m_Player.status.crystal;
			Singleton<UIManager>.I.CommonUI.FrontalCollider = true;
			Singleton<NetworkManager>.I.Request<LimitBreakSendParam, DeckExceedModel>(DeckExceedModel.URL, param, (DeckExceedModel ret) =>
			{
				Singleton<UIManager>.I.CommonUI.FrontalCollider = false;
				if (ret.Error != App.Network.Error.None)
				{
					Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.OK, ret.Error, null);
					return;
				}
				Util.SafeInvoke(m_OnSucceed, ret, before);
			});
		}

		public void Close()
		{
			if (m_View != null)
			{
				m_View.gameObject.SetActive(!m_View.gameObject.activeSelf);
			}
		}

		public void Destroy()
		{
			if (m_View != null)
			{
				UnityEngine.Object.Destroy(m_View.gameObject);
				m_View = null;
			}
		}
	}

	/// <summary>
	/// The limit break panel: the unit's limit break count, the cost, and OK / cancel.
	/// </summary>
	public class LimitBreakView : MonoBehaviour
	{
		[SerializeField]
		private UILabel m_LabelCount;
		[SerializeField]
		private UILabel m_LabelCost;
		[SerializeField]
		private GameObject m_ObjRainbowTicket;

		public Action m_OnOK;
		public Action m_OnCancel;

		public void Show(UnitModel.Param unit, List<DeckExceedModel.ExceedCost> costs, bool canGetRainbowTicket)
		{
			gameObject.SetActive(true);
			m_LabelCount.text = string.Format("{0}/{1}", unit.Card.exceedCnt, unit.Card.exceedMaxCnt);
			m_LabelCost.text = costs != null ? costs.Count.ToString() : "0";
			m_ObjRainbowTicket.SetActive(canGetRainbowTicket);
		}

		void OnButton(GameObject buttonObj)
		{
			if (buttonObj.name == "Button OK")
			{
				Util.SafeInvoke(m_OnOK);
			}
			else
			{
				Util.SafeInvoke(m_OnCancel);
			}
		}
	}

	/// <summary>
	/// Notice that the limit break also gave a rainbow ticket; a tap closes it.
	/// </summary>
	public class LimitBreakGetDialog : MonoBehaviour
	{
		public static LimitBreakGetDialog Create(Transform parent)
		{
			var dialogObject = UnityEngine.Object.Instantiate(Resources.Load("UI/Prefabs/SoulBoard/LimitBreakGetDialog")) as GameObject;
			dialogObject.transform.parent = parent;
			dialogObject.transform.localPosition = Vector3.zero;
			dialogObject.transform.localScale = Vector3.one;
			return dialogObject.GetComponent<LimitBreakGetDialog>() ?? dialogObject.AddComponent<LimitBreakGetDialog>();
		}

		void OnClick()
		{
			Destroy(gameObject);
		}
	}
}
