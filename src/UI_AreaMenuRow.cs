/*
 * One row of area-menu buttons, placed vertically by row number, that slides open and closed.
 * Setup wires each button's activation callback and column index, lays the buttons out
 * right-aligned and resets the row to its closed pose; a button toggling its active state repeats
 * that layout and reset. Row 1 stays visible and only slides horizontally, raising OnMove and
 * OnMoved, so that a set number of its buttons stay in view while closed; other rows slide from
 * the previous row's position to their own and are hidden after closing. Slides run as a
 * coroutine, started on the OutGameManager when valid, and every view-state change is pushed to
 * all buttons.
 */
using UnityEngine;
using System;
using System.Linq;
public class UI_AreaMenuRow : MonoBehaviour
{
	/// <summary>表示状態.</summary>
	public enum ViewState
	{
		Open,
		OpenMove,
		Close,
		CloseMove,
	}

	/// <summary>
	/// Array order gives each button's column index; Swap reorders it.
	/// </summary>
	[SerializeField] private UI_AreaMenuButton[] m_ButtonList = new UI_AreaMenuButton[0];

	/// <summary>
	/// The coroutine is kept with the behaviour that started it, because it must be stopped on that
	/// same behaviour.
	/// </summary>
	private Coroutine m_UpdatePosition;
	private MonoBehaviour m_UpdatePositionOwner;

	#region public.
	/// <summary>
	/// オープン、クローズのタートウィーン用イベント
	/// </summary>
	public event System.Action OnMove;
	public event System.Action OnMoved;

	/// <summary>
	/// Horizontal offset of the row from the x captured in Reset, updated every slide frame.
	/// </summary>
	public float slidePosX;
	private float defaultPosX;
	#endregion


	/// <summary>現在の表示状態.</summary>
	public ViewState CurrentViewState { get; private set; }

	/// <summary>
	/// 列のIndex(上から0)
	/// </summary>
	public int Row { get; private set; }

	/// <summary>
	/// 列のIndex(上から0)
	/// </summary>
	public int OriginRowKr { get; private set; }

	// 閉じてるボタンの数. 
	public int CloseViewCount { get; private set; }

	// 開いているかどうか.
	public bool IsOpen
	{
		get
		{
			// A row still sliding open counts as open.
			return CurrentViewState == ViewState.Open || CurrentViewState == ViewState.OpenMove;
		}
	}

	/// <summary>現在開かれているボタンの数を取得する</summary>
	public int GetActiveMenuCount()
	{
		return m_ButtonList.Where(o => o.gameObject.activeSelf).ToArray().Length;
	}

	#region Public.

	public void Setup(int row, int closeViewCount)
	{
		Row = row;
		OriginRowKr = row; // KR仕様追加
		for (int i = 0; i < m_ButtonList.Length; i++)
		{
			// Each button gets OnChangeButtonActive, so SetActive on any button relays out this
			// row.
			m_ButtonList[i].Setup(OnChangeButtonActive);
			m_ButtonList[i].ColumnIndex = i;
		}
		Reposition();
		Reset();
	}

	/// <summary>表示しないボタンの数を変更する.</summary>
	public void ChangeCloseViewCount(int count)
	{
		// Only stored and passed on; the row is not moved until the next Reset or Close.
		CloseViewCount = count;
		for (int i = 0; i < m_ButtonList.Length; i++)
		{
			m_ButtonList[i].ChangeCloseViewCount(CloseViewCount);
		}
	}

	/// <summary>ボタン.</summary>
	public void SetButtonEnable(bool isEnable)
	{
		for (int i = 0; i < m_ButtonList.Length; i++)
		{
			m_ButtonList[i].SetButtonEnable(isEnable);
		}
	}

	/// <summary>表示状態が変わる.</summary>
	public void ChangeMenuViewState(UI_AreaMenu.ViewState viewState)
	{
		for (int i = 0; i < m_ButtonList.Length; i++)
		{
			m_ButtonList[i].SetMenuViewState(viewState);
		}
	}


	/// <summary>オープン.</summary>
	public void Open(float time, float delay, System.Action onComplete)
	{
		// 一次部隊の場合は
		if (Row == 1)
		{
			// ボタンはすでに開いているので地味アニメのみ行こなう...
			var endPosition = base.transform.localPosition;
			// Row 1 opens by sliding x back to 0 while keeping its y.
			endPosition.x = 0;

			// 動き中.
			SetViewState(ViewState.OpenMove);

			StartUpdatePosition(base.transform.localPosition, endPosition, time, delay, () =>
			{
				SetViewState(ViewState.Open);

				if (onComplete != null) onComplete();

				// OnMoved is raised only after the caller's onComplete.
				Util.SafeInvoke(OnMoved);
			}, true);

			// 動き開始.
			Util.SafeInvoke(OnMove);
		}
		else
		{
			// Other rows start one row lower and slide up one button height, e.g. row 3 moves from
			// y 124 to y 248.
			base.gameObject.SetActive(true);

			// 前の列の位置に初期化.
			base.transform.localPosition = CalculateRowPosition(Row - 1);
			var endPosition = CalculateRowPosition(Row);
			
			// 動き中.
			SetViewState(ViewState.OpenMove);

			StartUpdatePosition(base.transform.localPosition, endPosition, time, delay, () =>
			{
				SetViewState(ViewState.Open);

				if (onComplete != null) onComplete();
			}, false);
		}
	}


	/// <summary>クローズ.</summary>
	public void Close(float time, float delay, System.Action onComplete)
	{
		// 一次部隊の場合は
		if (Row == 1)
		{
			// ボタンはすでに開いているので地味アニメのみ行こなう...
			// 閉じてるボタンが見えるようにずらす...
			var endPosition = CalculateCloseOffset(CloseViewCount);

			// 動き中.
			SetViewState(ViewState.CloseMove);

			StartUpdatePosition(base.transform.localPosition, endPosition, time, delay, () =>
			{
				SetViewState(ViewState.Close);
				
				if (onComplete != null) onComplete();

				Util.SafeInvoke(OnMoved);
			} , true);

			// 動きを開始する
			Util.SafeInvoke(OnMove);
		}
		else
		{
			// 前の列の位置..
			var endPosition = CalculateRowPosition(Row - 1);

			// 動き中.
			SetViewState(ViewState.CloseMove);

			StartUpdatePosition(base.transform.localPosition, endPosition, time, delay, () =>
			{
				SetViewState(ViewState.Close);
				// The row is hidden only after its slide finishes.
				base.gameObject.SetActive(false);
				if (onComplete != null) onComplete();
			}, false);
		}
	}


	private void OnChangeButtonActive(UI_AreaMenuButton button, bool isActive)
	{
		Reposition();
		Reset();	// わざわざ初期化しなくてもいいかもしれない...
	}
	#endregion
	/// <summary>
	/// KR専用
	/// </summary>
	public void RefreshKr()
	{
		Reposition();
		Reset();	// わざわざ初期化しなくてもいいかもしれない...
	}
	/// <summary>
	/// KR専用
	/// </summary>
	/// <param name="row">Row.</param>
	public void SetRowKr(int row)
	{
		// Only Row changes; the position follows at the next Reset, Open or Close.
		Row = row;
	}
	/// <summary>
	/// KR専用
	/// </summary>
	public void ResetRowKr()
	{
		Row = OriginRowKr;
	}
	/// <summary>
	/// KR
	/// このメニュー部隊に指定したボタンがセットされているかをチェック
	/// </summary>
	public bool ExistButtonKr(UI_AreaMenuButton btn)
	{
		// Buttons are matched by comparing GetHashCode results.
		var hashCode = btn.GetHashCode();
		for (int i = 0, len_i = m_ButtonList.Length; i < len_i; ++i)
		{
			if(m_ButtonList[i].GetHashCode() == hashCode)
			{
				return true;	
			}
		}
		return false;
	}

	#region private.
	/// <summary>初期化.</summary>
	private void Reset()
	{
		// 一次部隊のみ閉じてるメニューをずらしておく...あとで開く時に直す.
		var positionOffset = CalculateCloseOffset(CloseViewCount);
		// 行の位置.
		var positionRow = CalculateRowPosition(Row);
		// 合成する.
		base.transform.localPosition = positionOffset + positionRow;

		// The baseline that slidePosX is measured from.
		defaultPosX = base.transform.localPosition.x;
		// 列の数分のアクティブ.
		base.gameObject.SetActive(Row == 1);
		SetViewState(ViewState.Close);
	}

	/// <summary>再配置.</summary>
	[ContextMenu("Reposition")]
	private void Reposition()
	{
		var leftPosition = Vector3.zero;
		// Walking from the last button, each active one is placed one width further left, so 3
		// active buttons sit at x 0, -124 and -248 and inactive ones leave no gap.
		var offset = new Vector3(-UI_AreaMenuButton.Size.x, 0, 0);
		// 右詰に配置する...
		for (int i = m_ButtonList.Length - 1; i >= 0; i--)
		{
			if (m_ButtonList[i].gameObject.activeSelf == false)
			{
				continue;
			}
			m_ButtonList[i].transform.localPosition = leftPosition;
			leftPosition += offset;
		}
	}


	/// <summary>行の位置計算.</summary>
	private Vector3 CalculateRowPosition(int row)
	{
		// 行番号をずらす.;
		var baseColumn = Mathf.Max(row -1 , 0);
		float y = UI_AreaMenuButton.Size.y * baseColumn;
		return new Vector3(0, y, 0);
	}


	/// <summary>閉じてるボタンの数から座標を計算.</summary>
	private Vector3 CalculateCloseOffset(int closeViewCount)
	{
		// Clamped at 0 when more buttons are kept than are active.
		var baseColumn = Mathf.Max(this.GetActiveButtonCount() - closeViewCount, 0);
		float x = UI_AreaMenuButton.Size.x * baseColumn;
		return new Vector3(x, 0, 0);
	}


	/// <summary>活性なボタンの数を取得.</summary>
	private int GetActiveButtonCount()
	{
		int count = 0;
		for (int i = 0; i < m_ButtonList.Length; i++)
		{
			if(m_ButtonList[i].gameObject.activeSelf == false)
			{
				continue;
			}
			count++;
		}
		return count;
	}


	/// <summary>移動を開始.</summary>
	private void StartUpdatePosition(Vector3 start, Vector3 end, float time, float delay,
										System.Action onComplete = null,
										bool isEaseCirc = true)
	{
		// 移動を停止し
		StopUpdatePosition();

		if (Singleton<OutGameManager>.IsValid())
		{
			m_UpdatePositionOwner = Singleton<OutGameManager>.I;
			m_UpdatePosition = m_UpdatePositionOwner.StartCoroutine(_UpdatePosition(start, end, time, delay, onComplete, isEaseCirc));
		}
		else
		{
			m_UpdatePositionOwner = this;
			m_UpdatePosition = StartCoroutine(_UpdatePosition(start, end, time, delay, onComplete, isEaseCirc));
		}
	}


	/// <summary>移動を停止.</summary>
	private void StopUpdatePosition()
	{
		if (m_UpdatePosition != null)
		{
			// The slide is stopped on whichever behaviour started it.
			if (m_UpdatePositionOwner != null)
			{
				m_UpdatePositionOwner.StopCoroutine(m_UpdatePosition);
			}
			m_UpdatePosition = null;
			m_UpdatePositionOwner = null;
		}
	}


	private System.Collections.IEnumerator _UpdatePosition(Vector3 start, Vector3 end, float time, float delay, System.Action onComplete, bool isEaseInCirc)
	{
		// StopCoroutineした後も計算されるのを防ぐためのガード
		if (this == null)
		{
			yield break;
		}

		// timer counts only time after the delay.
		float timer = 0;
		if (delay > 0)
		{
			yield return new WaitForSeconds(delay);
		}

		// StopCoroutineした後も計算されるのを防ぐためのガード
		if (this == null)
		{
			yield break;
		}

		while (timer <= time)
		{
			// Progress is elapsed over total time, eased with easeInCirc when requested, e.g. 0.5
			// s into a 1 s linear slide lerps halfway.
			float time_t = timer / time;

			if(isEaseInCirc)
			{
				time_t = LWTween.EaseType.easeInCirc(0f, 1f, time_t);
			}

			base.transform.localPosition = Vector3.Lerp(start, end, time_t);
			slidePosX = base.transform.localPosition.x - defaultPosX;
			timer += Time.deltaTime;
			yield return null;

			// StopCoroutineした後も計算されるのを防ぐためのガード
			if (this == null)
			{
				yield break;
			}
		}

		// Snaps to the exact end, since the last frame's timer may stop short of it.
		base.transform.localPosition = end;
		slidePosX = end.x - defaultPosX;
		// The handle is cleared before onComplete so a later StopUpdatePosition doesn't try to
		// stop a finished coroutine.
		m_UpdatePosition = null;
		if (onComplete != null) onComplete();

	}
	/// <summary>表示状態を設定.</summary>
	private void SetViewState(ViewState state)
	{
		// Buttons react in SetRowViewState, which drives badges and NEW markers in subclasses.
		CurrentViewState = state;
		for (int i = 0; i < m_ButtonList.Length; i++)
		{
			// 状態が切り替わったことを通知する.
			m_ButtonList[i].SetRowViewState(state);
		}
	}

	#endregion
	#region Private.
	public void Disable()
	{		
		// Stops any slide and returns the row to its closed pose.
		StopUpdatePosition();
		Reset();
	}
	#endregion


	#region Menu Order

	public void Swap(int src, int dst)
	{
		// Swaps both the list slots and the column indices without relaying out; out-of-range
		// indices throw.
		m_ButtonList[src].ColumnIndex = dst;
		m_ButtonList[dst].ColumnIndex = src;
		UI_AreaMenuButton tmpbtn = m_ButtonList[src];
		m_ButtonList[src] = m_ButtonList[dst];
		m_ButtonList[dst] = tmpbtn;
	}
	#endregion
}
