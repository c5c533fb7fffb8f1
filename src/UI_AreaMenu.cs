/*
 * A slide-in menu made of button rows, driven by two separate animations. First, the whole panel
 * slides between localPosition zero (shown) and a hide offset to the right; m_ViewState tracks
 * this slide and is pushed to every row. Second, the rows open one after another and close in
 * reverse order, while the label turns to 180° or back to 0°. Setup gives each row its index and
 * the closed count, and stores the callback that every click handler forwards a CallbackType to.
 * ResetMenu chooses which buttons are visible from global game state.
 */
using UnityEngine;
using System;
using System.Collections;


public class UI_AreaMenu : MonoBehaviour 
{
	/// <summary>
	/// The label is turned to 180° while the rows open and back to 0° when they close.
	/// </summary>
	[SerializeField] private GameObject m_MenuLabel;

	public UI_AreaMenuButtonEvent eventButton;
	public UI_AreaMenuButtonMission missionButton;
	public UI_AreaMenuButtonOffer offerButton;
	public UI_AreaMenuButtonMonsterBook bookButton;
	public UI_AreaMenuButton worldButton;
	public UI_AreaMenuButton coopButton;
	public UI_AreaMenuButton areaButton;
	public UI_AreaMenuButton uiOffButton;
	public UI_AreaMenuButtonLoginBonusKr loginBonusButtonKr;
	public UI_AreaMenuButtonCommunityKr communityButtonKr;
	
	[SerializeField] private UI_AreaMenuRow[] m_RowList = new UI_AreaMenuRow[0];
	/// <summary>
	/// This count is passed to every row and, together with the button width, fixes how far
	/// off-screen the hidden panel sits.
	/// </summary>
	[SerializeField] private int m_CloseViewCount = 2;
	[SerializeField] private float m_Speed = 0.5f;

	/// <summary>
	/// m_ShowHideCoroutine is the panel slide, m_MoveCoroutine the row open or close sequence, and
	/// m_MenuRotateCoroutine the label turn. Each is null when idle, so the cancel methods know
	/// whether there is anything to stop.
	/// </summary>
	private Coroutine m_ShowHideCoroutine;
	private Coroutine m_MoveCoroutine;
	private Coroutine m_MenuRotateCoroutine;

	private Action<CallbackType> m_OnCallback;

	public enum ViewState
	{
		Show,
		ShowMove,
		Hide,
		HideMove,
	}
	
	public class Context
	{
		public bool showUIOff;
	}
	
	public enum CallbackType
	{
		LoginBonusKr,
		Event,
		Mission,
		MonsterBook,
		Offer,
		World,
		NormalArea,
		Coop,
		UIOff,
		CommunityKr,
	}
	
	private ViewState m_ViewState;

	private Vector3 CalculateHideOffset()
	{
		// The offset is one button width more than the closed count. For example, a width of 100
		// with a count of 2 gives (300, 0, 0).
		var size = UI_AreaMenuButton.Size;
		return new Vector3(size.x * (m_CloseViewCount + 1), 0f, 0f);
	}

	private void Start()
	{
		// The menu starts hidden off-screen.
		HideImmidiate();
	}

	public void Setup(Action<CallbackType> onCallback)
	{
		m_OnCallback = onCallback;
		for (int i = 0; i < m_RowList.Length; i++)
		{
			// Rows receive 1-based indices.
			m_RowList[i].Setup(i + 1, m_CloseViewCount);
		}
	}

	/// <summary>メニューの表示数を変更する</summary>
	public void ChangeCloseViewCount(int count)
	{
		m_CloseViewCount = count;
		for (int i = 0; i < m_RowList.Length; i++)
		{
			m_RowList[i].ChangeCloseViewCount(m_CloseViewCount);
		}
		// A hidden panel jumps at once to the new offset, and a panel that is sliding out restarts
		// its slide toward the new offset from where it is. Shown states are left alone.
		switch (m_ViewState)
		{
		case ViewState.Hide:
			HideImmidiate();
			break;
			
		case ViewState.HideMove:
			Hide();
			break;
		}
	}

	public void SetButtonEnable(bool isEnable)
	{
		for (int i = 0; i < m_RowList.Length; i++)
		{
			m_RowList[i].SetButtonEnable(isEnable);
		}
	}

	public void ResetMenu(Context context)
	{
		var isTutorial = GlobalDataManager.I.m_Tutorial.IsTutorial();

		// イベント
		if (isTutorial){
			eventButton.SetActive(false);
		}else{
			eventButton.SetActive(true);
		}

		// 世界観
		if (GlobalDataManager.I.m_CurrentArea.IsEvent) {
			// In an event area, the area button replaces the world button; both depend on
			// IsEnableWorld.
			worldButton.SetActive(false);
			areaButton.SetActive(GlobalDataManager.I.m_Tutorial.IsEnableWorld());
		} else {
			worldButton.SetActive(GlobalDataManager.I.m_Tutorial.IsEnableWorld());
			areaButton.SetActive(false);
		}

		// 協力
		var isEnableCoop = GlobalDataManager.I.m_CurrentArea.questList.IsEnableCoop;
		coopButton.SetActive(isEnableCoop);

		var isMissionOpen = GlobalDataManager.I.isExploreOpen;

		// 依頼
		offerButton.SetActive(!isTutorial);
		// When isExploreOpen is false, the offer button is still shown but locked.
		offerButton.SetLock(!isMissionOpen);

		// ミッション
		var isMission = GlobalDataManager.I.isShowTownMissionShortCut
						&& !GlobalDataManager.I.m_Tutorial.IsTutorial();
		missionButton.SetActive(isMission);

		// UIオフ
		uiOffButton.gameObject.SetActive(context.showUIOff);

		var isBook = !isTutorial;
		bookButton.SetActive(isBook);

		// ログインボーナス（韓国のみ)
		var isLoginBonus = GlobalDataManager.I.m_Player.info.loginBonusHourlyKr
							&& !isTutorial;
		loginBonusButtonKr.SetActive(isLoginBonus);

		// コミュニティ（韓国のみ)
		var isCommunityKr = GlobalDataManager.I.m_Player.info.krMessageFlag
							&& !isTutorial;
		communityButtonKr.SetActive(isCommunityKr);


		// During a tutorial, rows holding the world button get SetRowKr(1) and the others
		// SetRowKr(2). Otherwise each row is reset, and in both cases every row is refreshed
		// afterwards.
		if (isTutorial) {//チュートリアルなら
			for (int i = 0, len = m_RowList.Length; i < len; i++)
			{
				var row = m_RowList[i];
				if (row.ExistButtonKr(worldButton))
				{
					row.SetRowKr(1);
				}
				else
				{
					row.SetRowKr(2);
				}
			}
		}else{//チュートリアルで無ければ
			for (int i = 0; i < m_RowList.Length; i++)
			{
				m_RowList[i].ResetRowKr();
			}
		}

		for (int i = 0; i < m_RowList.Length; i++)
		{
			m_RowList[i].RefreshKr();
		}

        UIManager.I.CommonUI.IsOpenDialog();

        // When none of the counted buttons is visible, any slide is stopped and the panel jumps
        // off-screen.
        if (!IsAnyButtonEnable()){
		    CancelMenuMove();
            HideImmidiate();
        }
	}

    /// <summary>
    /// Only these seven buttons are counted, so the mission, book or UI-off button alone does not
    /// keep the menu visible.
    /// </summary>
    private bool IsAnyButtonEnable()
    {
        if (eventButton.gameObject.activeSelf) { return true; }
        if (offerButton.gameObject.activeSelf) { return true; }
        if (worldButton.gameObject.activeSelf) { return true; }
        if (coopButton.gameObject.activeSelf) { return true; }
        if (areaButton.gameObject.activeSelf) { return true; }
        if (loginBonusButtonKr.gameObject.activeSelf) { return true; }
        if (communityButtonKr.gameObject.activeSelf) { return true; }
        return false;
    }

    public void Show(float time = 0.5f, float delay = 0f, Action onComplete = null)
    {
        CancelMenuMove();

        // closeCount starts at 2 and grows by one for each of: the hourly login bonus outside a
        // tutorial, the offer badge, and a monster book update. For example, the badge plus a book
        // update gives 4.
        var closeCount = 2;
        if (GlobalDataManager.I.m_Player.info.loginBonusHourlyKr && !GlobalDataManager.I.m_Tutorial.IsTutorial()){
            ++closeCount;
        }

        if (offerButton.IsBadgeActive){
            ++closeCount;
        }
        if (GlobalDataManager.I.monsterBookData.HasUpdateInfo)
        {
            ++closeCount;
        }

        if (offerButton.IsBadgeActive && !GlobalDataManager.I.monsterBookData.HasUpdateInfo)
        {
            FirstRow.Swap(4, 3);
        }
        ChangeCloseViewCount(closeCount);
        // ChangeCloseViewCount restarts Hide when the state is HideMove. This second cancel stops
        // that slide before the slide-in begins.
        CancelMenuMove();


		// The slide starts from wherever the panel is, so an interrupted hide reverses smoothly.
		var from = transform.localPosition;
		var to = Vector3.zero;
		
		SetViewState(ViewState.ShowMove);
		m_ShowHideCoroutine = StartCoroutine(_MenuMove(from, to, time, delay, () => {
			SetViewState(ViewState.Show);
			if (onComplete != null)
			{
				onComplete();
			}
		}));
	}
	
	public void Hide(float time = 0.5f, Action onComplete = null)
	{
		CancelMenuMove();

		var from = transform.localPosition;
		var to = CalculateHideOffset();

        // Open rows are closed while the panel slides out.
        if (IsOpen)
        {
            Close();
        }
		
		SetViewState(ViewState.HideMove);
		m_ShowHideCoroutine = StartCoroutine(_MenuMove(from, to, time, 0f, () => {
			SetViewState(ViewState.Hide);
			if (onComplete != null)
			{
				onComplete();
			}
		}));
	}

    private void CancelMenuMove()
    {
        if (m_ShowHideCoroutine != null)
        {
            StopCoroutine(m_ShowHideCoroutine);
            m_ShowHideCoroutine = null;
            // Buttons are disabled only when a slide was cut short, because a finished _MenuMove
            // has already re-enabled them.
            SetButtonEnable(false);
        }
    }

	private IEnumerator _MenuMove(Vector3 start, Vector3 end, float time, float delay, Action onComplete)
	{
		// Buttons stay disabled through the delay and the slide. If time is 0, the loop is skipped
		// and the panel jumps straight to the end position.
		SetButtonEnable(false);
		yield return new WaitForSeconds(delay);
		var timer = 0f;
		while (timer < time)
		{
			float t = timer / time;
			transform.localPosition = Vector3.Lerp(start, end, t);
			timer += Time.deltaTime;
			yield return null;
		}
		transform.localPosition = end;
		SetButtonEnable(true);
		// The reference is cleared before onComplete runs, so a Show or Hide started from the
		// callback neither stops this finishing coroutine nor disables the buttons just enabled.
		m_ShowHideCoroutine = null;
		if (onComplete != null)
		{
			onComplete();
		}
	}

	public bool IsOpen
	{
		get
		{
			// IsOpen is true if any row is open, and false when there are no rows.
			for (int i = 0; i < m_RowList.Length; i++)
			{
				if (m_RowList[i].IsOpen)
				{
					return true;
				}
			}
			return false;
		}
	}

	[ContextMenu("Open")]
	public void Open(Action onComplete = null)
	{
		if (m_RowList.Length <= 0)
		{
			return;
		}
		
		CancelMove();
		m_MoveCoroutine = StartCoroutine(_Open(onComplete));
		StartMenuRotate(true);
	}
	
	private IEnumerator _Open(Action onComplete)
	{
		// Rows open from the top, one at a time, each waiting for its own callback. Rows with no
		// active menu are skipped, and onComplete runs after the last row.
		for (int i = 0; i < m_RowList.Length; i++)
		{
			if (m_RowList[i].GetActiveMenuCount() > 0)
			{
				var isFinished = false;
				m_RowList[i].Open(m_Speed, 0f, () => {
					isFinished = true;
				});
				while (!isFinished)
				{
					yield return null;
				}
			}
		}
		
		m_MoveCoroutine = null;
		
		if (onComplete != null)
		{
			onComplete();
		}
	}

	[ContextMenu("Close")]
	public void Close()
	{
		if (m_RowList.Length <= 0)
		{
			return;
		}
		
		CancelMove();
		m_MoveCoroutine = StartCoroutine(_Close());
		StartMenuRotate(false);
	}
	
	private IEnumerator _Close()
	{
		// Rows close from the bottom up, and no completion callback is given.
		for (int i = m_RowList.Length - 1; i >= 0; i--)
		{
			if (m_RowList[i].GetActiveMenuCount() > 0)
			{
				var isFinished = false;
				m_RowList[i].Close(m_Speed, 0f, () => {
					isFinished = true;
				});
				while (!isFinished)
				{
					yield return null;
				}
			}
		}
		
		m_MoveCoroutine = null;
	}

	private void CancelMove()
	{
		if (m_MoveCoroutine != null)
		{
			StopCoroutine(m_MoveCoroutine);
			m_MoveCoroutine = null;
		}
	}

	private void StartMenuRotate(bool isOpen)
	{
		StopMenuRotate();
		if (isOpen)
		{
			// The label turn runs alongside the row sequence and uses m_Speed as its duration.
			m_MenuRotateCoroutine = StartCoroutine(_MenuRotate(180f, m_Speed));
		}
		else
		{
			m_MenuRotateCoroutine = StartCoroutine(_MenuRotate(0f, m_Speed));
		}
	}

	private void StopMenuRotate()
	{
		if (m_MenuRotateCoroutine != null)
		{
			StopCoroutine(m_MenuRotateCoroutine);
			m_MenuRotateCoroutine = null;
		}
	}
	
	private IEnumerator _MenuRotate(float rotateZ, float time)
	{
		// The turn starts from the current angle, so an interrupted turn continues from where it
		// stopped. eulerAngles.z is read in the range 0 to 360.
		float start = m_MenuLabel.transform.localRotation.eulerAngles.z;
		float end = rotateZ;
		float timer = 0f;
		while (timer < time)
		{
			float t = timer / time;
			m_MenuLabel.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, Mathf.Lerp(start, end, t)));
			timer += Time.deltaTime;
			yield return null;
		}
		m_MenuLabel.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, end));
		
		m_MenuRotateCoroutine = null;
	}

	private void OnClickMenuButton(GameObject button)
	{
		if (IsOpen)
		{
			Close();
		}
		else
		{
			Open();
		}
		
		// The sound plays whether the rows open or close.
		SoundManager.I.Play(SoundManager.SE.off);
	}
	
	private void OnClickEvent(GameObject button)
	{
		// The referer is logged with the current area id before the callback runs.
		OutGameManager.I.userActionLog.eventList.SetReferer(
			EventListActionLogModel.eRefererType.Normal,
			GlobalDataManager.I.m_CurrentArea.areaId);
		if (m_OnCallback != null)
		{
			m_OnCallback(CallbackType.Event);
		}
	}
	
	private void OnClickMission(GameObject button)
	{
		if (m_OnCallback != null)
		{
			m_OnCallback(CallbackType.Mission);
		}
	}
	
	private void OnClickCoop(GameObject button)
	{
		if (m_OnCallback != null)
		{
			m_OnCallback(CallbackType.Coop);
		}
	}

	private void OnClickOffer(GameObject button)
	{
		if (m_OnCallback != null)
		{
			m_OnCallback(CallbackType.Offer);
		}
	}

	private void OnClickWorld(GameObject button)
	{
		if (m_OnCallback != null)
		{
			m_OnCallback(CallbackType.World);
		}
	}

	private void OnClickNormalArea(GameObject button)
	{
		if (m_OnCallback != null)
		{
			m_OnCallback(CallbackType.NormalArea);
		}
	}
	
	private void OnClickUIOff(GameObject button)
	{
		if (m_OnCallback != null)
		{
			m_OnCallback(CallbackType.UIOff);
		}
	}
	private void OnClickMonsterBook(GameObject button)
	{
		if (m_OnCallback != null)
		{
			m_OnCallback(CallbackType.MonsterBook);
		}
	}
	private void OnClickLoginBonusKr(GameObject button)
	{
		if (m_OnCallback != null)
		{
			m_OnCallback(CallbackType.LoginBonusKr);
		}
	}
	private void OnClickCommunityKr(GameObject button)
	{
		if (m_OnCallback != null)
		{
			m_OnCallback(CallbackType.CommunityKr);
		}
	}

	private void OnDisable()
	{
		CancelMove();
        CancelMenuMove();
        // When the object is disabled, the panel snaps to the end pose of its current view state.
        switch (m_ViewState)
        {
        case ViewState.Hide:
        case ViewState.HideMove:
            HideImmidiate();
            break;
        // Buttons are re-enabled here because CancelMenuMove may just have disabled them in the
        // middle of a slide.
        default: ShowImmidiate(); SetButtonEnable(true); break;
        }

		for (int i = 0; i < m_RowList.Length; i++)
		{
			m_RowList[i].Disable();
		}
		// OnReset is raised through Util.SafeInvoke after every row has been disabled.
		Util.SafeInvoke(OnReset);
	}

	private void HideImmidiate()
	{
		transform.localPosition = CalculateHideOffset();
		SetViewState(ViewState.Hide);
	}

    private void ShowImmidiate()
    {
        transform.localPosition = Vector3.zero;
        SetViewState(ViewState.Show);
    }

	private void SetViewState(ViewState state)
	{
		m_ViewState = state;
		for (int i = 0; i < m_RowList.Length; i++)
		{
			// Every row is told the new state, so the rows and the panel stay in step.
			m_RowList[i].ChangeMenuViewState(state);
		}
	}

	public event Action OnReset;
	public UI_AreaMenu.ViewState GetViewState
	{
		get { return this.m_ViewState; }
	}
	
	public UI_AreaMenuRow FirstRow
	{
		get{
			// FirstRow is null when there are no rows.
			if(m_RowList != null && m_RowList.Length > 0)
				return m_RowList[0];
			return null;
		}
	}

	private void OnDestroy()
	{
		// The callback and all OnReset subscribers are dropped when the object is destroyed.
		m_OnCallback = null;
		OnReset = null;
	}
}
