/*
 * Drives the friend screen, which has a top page with follow and follower counts and a message
 * badge, plus follow, follower, search, message and message-detail pages; disableAllPages hides
 * all of them before each switch. Open first calls RequestFriendTop, which stores m_FriendTopParam
 * and IsSortEneble; later count refreshes and list requests read those values. CreateFriendList
 * and CreateFriendMessageList each replace a single live list instance once their response
 * arrives, wire its callbacks back into this class, and then either fade in or lift the
 * FrontalCollider input block. The follow, unfollow, delete-follow and favorite calls raise the
 * same collider, update the FriendInfo on success, and on unknown errors offer a retry or a jump
 * to the Fatal scene. When the player info enables the community button, the message page gains
 * lazily created close, search and privacy objects and a mutual-follow search with its own result
 * list.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_Friend : UIController
{
	private enum Place
	{
		FOLLOWING,
		FOLLOWER,
		SEARCH,
		MESSAGE,
		INVITATION,
	}
	/// <summary>
	/// Stays null until RequestFriendTop succeeds. While it is null, the top labels show "-" and
	/// the follow-count callbacks change nothing.
	/// </summary>
	private FriendTopModel.Param m_FriendTopParam;

	[SerializeField]
	GameObject		m_TopPage;
	[SerializeField]
	GameObject		m_FollowPage;
	[SerializeField]
	GameObject		m_FollowerPage;
	[SerializeField]
	GameObject		m_SearchPage;
	[SerializeField]
	GameObject		m_MessagePage;
	[SerializeField]
	GameObject		m_MessageDetailPage;

	[SerializeField]
	UIButton		m_TopFollowButton;
	[SerializeField]
	UIButton		m_TopFollowerButton;
	[SerializeField]
	UIButton		m_TopSearchButton;
	[SerializeField]
	UIButton		m_TopMessageButton;
	[SerializeField]
	UILabel			m_LabelFollowNum;
	[SerializeField]
	UILabel			m_LabelFollowMax;
	[SerializeField]
	UILabel			m_LabelFollowerNum;
	[SerializeField]
	UILabel			m_LabelFollowerMax;
	[SerializeField]
	UIBadge			m_BadgeMessage;

	[SerializeField]
	GameObject		m_FollowPlaceFriendList;
	[SerializeField]
	GameObject		m_FollowerPlaceFriendList;
	[SerializeField]
	UILabel			m_SearchInput;
	[SerializeField]
	GameObject		m_SearchPlaceFriendList;
	[SerializeField]
	UIPanel		 	m_SearchPanel;
	[SerializeField]
	GameObject		m_SearchDialog;
	[SerializeField]
	GameObject		m_MessagePlaceFriendList;
	[SerializeField]
	UILabel 		m_messageFriendSortButtonLabel;
	[SerializeField]
	UIInput			m_MessageDetailInput;
	[SerializeField]
	UILabel			m_MessageDetailInputLabel;
	[SerializeField]
	UIButton		m_MessageDetailSendButton;
	[SerializeField]
	GameObject		m_MessageDetailPlaceMessageList;
	[SerializeField]
	GameObject		m_FriendListPrefab;
	[SerializeField]
	GameObject		m_FriendListSearchPrefab;
	[SerializeField]
	GameObject		m_FriendMessageListPrefab;
	[SerializeField]
	GameObject		m_FriendDetailPrefab;

	/// <summary>
	/// The only live follow, follower, search or message list. Each successful CreateFriendList
	/// destroys the previous instance before it instantiates a new one.
	/// </summary>
	private UI_FriendList		m_FriendList;
	private int					m_FriendListPage;
	private GameObject			m_FriendMessageList;
	private int					m_FriendMessageListPage;
	private int					m_Page;
	private int					m_PageNumMax;
	/// <summary>
	/// Set by the follow and follower openers. After a delete-follow in the detail dialog, it
	/// decides which of the two lists is reloaded.
	/// </summary>
	private bool				m_IsFollowerPage;
	/// <summary>
	/// Holds community search results and is kept apart from m_FriendList. OpenSearchFriendPageKr
	/// replaces it, and OpenCommunityTopPageKr destroys it.
	/// </summary>
	protected UI_FriendList m_SearchFriendList;
	/// <summary>
	/// These community objects start null. CreateFriendList fills them in its MESSAGE branch, and
	/// its null checks ensure each is instantiated only once per screen instance.
	/// </summary>
	protected UIInput m_CommunitySearchInput;
	protected UILabel m_CommunitySearchInputLabel;
	protected UIButton m_CommunitySearchButton;
	protected GameObject m_CommunityCloseButton;
	protected UIButton m_CommunityBackButton;
	protected GameObject m_CommunityPrivacyGO;
	/// <summary>
	/// Panel depth applied to community message lists, community message-detail lists and community
	/// search results.
	/// </summary>
	protected static int COMMUNITY_FRIEND_LIST_PANEL_DEPTH = 5;

    /// <summary>
    /// Filled from the top response. It gates the sort fields in RequestFriendList and the
    /// visibility of the message sort button.
    /// </summary>
    public bool IsSortEneble { get; private set; }


    /// <summary>
    /// Every page must have a "Sprite Title/Label (title)" child, and the search panel must have
    /// "Dialog/Label Description"; a missing path makes FindChild return null and this method
    /// throws.
    /// </summary>
    void Start()
	{
		((UILabel)m_TopPage.transform.FindChild("Sprite Title/Label (title)").GetComponent("UILabel")).text = "친구";
		((UILabel)m_FollowPage.transform.FindChild("Sprite Title/Label (title)").GetComponent("UILabel")).text = "팔로우 리스트";
		((UILabel)m_FollowerPage.transform.FindChild("Sprite Title/Label (title)").GetComponent("UILabel")).text = "팔로워 리스트";
		((UILabel)m_MessagePage.transform.FindChild("Sprite Title/Label (title)").GetComponent("UILabel")).text = "메세지";
		((UILabel)m_MessageDetailPage.transform.FindChild("Sprite Title/Label (title)").GetComponent("UILabel")).text = "메세지";
		((UILabel)m_SearchPage.transform.FindChild("Sprite Title/Label (title)").GetComponent("UILabel")).text = "친구 검색";
		((UILabel)m_SearchPanel.transform.FindChild("Dialog/Label Description").GetComponent("UILabel")).text = "찾고 싶은 유저의 이름을 입력해 주세요.";
		// The community search flow later shows, hides and retargets this cached back button.
		m_CommunityBackButton = m_MessagePage.transform.Find("Button (btn_back)").GetComponent<UIButton>();
	}

	/// <summary>
	/// onComplete is reported before any data exists. All pages stay hidden until RequestFriendTop
	/// succeeds and OpenTopPage runs, and that can be delayed indefinitely by retry dialogs.
	/// </summary>
	public override void Open(System.Action<bool> onComplete)
	{
		OutGameManager.I.Menu.OpenTopMenu();
		OutGameManager.I.Menu.OpenBottomMenu();
		SoundManager.I.Play(SoundManager.BGM.Menu, true, null);
		onComplete(true);

		// Hides every page, so no stale page is visible while the top request is in flight.
		disableAllPages();
		RequestFriendTop(
		()=>
		{
			OpenTopPage();
		}
		);
	}

	/// <summary>
	/// Only deactivates the object. Instantiated lists and dialogs remain as children.
	/// </summary>
	public override void Close()
	{
		gameObject.SetActive(false);
	}

	// for top of page.
	public void OpenTopPage()
	{
		// Shows the top page and redraws its labels from whatever m_FriendTopParam currently
		// holds, without a new request.
		disableAllPages();
		m_TopPage.SetActive(true);

		RefreshFriendTopInfo();
	}

	/// <summary>
	/// Also called after local count edits, so follow changes show without a new request.
	/// </summary>
	private void RefreshFriendTopInfo()
	{
		if(m_FriendTopParam != null)
		{
			m_LabelFollowNum.text = m_FriendTopParam.followNum.ToString();
			m_LabelFollowMax.text = m_FriendTopParam.followMaxNum.ToString();
			m_LabelFollowerNum.text = m_FriendTopParam.followerNum.ToString();
			m_LabelFollowerMax.text = m_FriendTopParam.followerMaxNum.ToString();
		}
		else
		{
			m_LabelFollowNum.text = "-";
			m_LabelFollowMax.text = "-";
			m_LabelFollowerNum.text = "-";
			m_LabelFollowerMax.text = "-";
		}
		// 메세지 - 아이콘 갱신.
		if(GlobalDataManager.I.m_Player.info.IsModiedName)
		{
			m_BadgeMessage.SetNum (GlobalDataManager.I.m_Player.status.noReadNum);
		}
		else
		{
			m_BadgeMessage.SetNum (0);
		}
	}

	// for follow.

	public void OpenFollowPage()
	{
		// Ignores taps while a scene change is running, because the list response would arrive on
		// a screen that is being left.
		if (OutGameManager.I.IsChangingScene())
		{
			return;
		}

		m_IsFollowerPage = false;
		CreateFriendList(UI_FriendList.DispType.FOLLOW, 0, true);
	}

	/// <summary>
	/// The WithoutFade variants skip the scene-change check and block input with the collider
	/// instead of fading.
	/// </summary>
	public void OpenFollowPageWithoutFade()
	{
		m_IsFollowerPage = false;
		CreateFriendList(UI_FriendList.DispType.FOLLOW, 0, false);
	}

	public void OpenFollowerPage()
	{
		if (OutGameManager.I.IsChangingScene())
		{
			return;
		}

		m_IsFollowerPage = true;
		CreateFriendList(UI_FriendList.DispType.FOLLOWER, 0, true);

	}

	public void OpenFollowerPageWithoutFade()
	{
		m_IsFollowerPage = true;
		CreateFriendList(UI_FriendList.DispType.FOLLOWER, 0, false);

	}

	// for search.
	public void OpenSearchPage()
	{
		// Shows the search page with no list. Destroying m_FriendList keeps a previous follow or
		// message list from staying attached.
		disableAllPages();

		m_SearchPage.SetActive(true);
		if (m_FriendList != null)
			Object.Destroy(m_FriendList.gameObject);
	}

	public void OpenSearchDialog()
	{
		// The activeInHierarchy check stops a second tap from restarting the pop-in while the
		// panel is already open.
		if (!m_SearchPanel.gameObject.activeInHierarchy && !OutGameManager.I.IsChangingScene())
		{
			m_SearchPanel.gameObject.SetActive(true);
			// Starting at zero scale makes the tween grow the dialog from 0 to 1 over 0.5 seconds.
			m_SearchDialog.transform.localScale = Vector3.zero;
			iTween.ScaleTo(m_SearchDialog.gameObject, iTween.Hash("scale", Vector3.one, "time", 0.5f, "islocal", true));
		}
	}

	public void CloseSearchDialog()
	{
		if(m_SearchPanel.gameObject.activeInHierarchy)
		{
			m_SearchDialog.transform.localScale = Vector3.one;
			// The panel is deactivated only in oncomplete. During the 0.5 second shrink the panel
			// is still active, so OpenSearchDialog does nothing in that time.
			iTween.ScaleTo(m_SearchDialog.gameObject, iTween.Hash("scale", Vector3.zero, "time", 0.5f, "islocal", true, "oncomplete",
				new System.Action(()=>
				{
					m_SearchPanel.gameObject.SetActive(false);
				})
				));
		}
	}

	public void SearchByLevel()
	{
		// The request sends the player's own level (see RequestFriendList), so no input is read
		// here.
		CreateFriendList(UI_FriendList.DispType.SEARCH_BY_LEVEL, 0, false);
	}

	public void SearchByName()
	{
		// The empty check uses trimmed text, but the length cap and the request use the raw label
		// text. For example, 41 characters including spaces gets the too-long dialog. Both dialogs
		// clear the input when closed.
		if(m_SearchInput.text.Trim().Length == 0)
		{
			Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.OK, MessageManager.I.GetMessage(Message.Common_msg.FRIEND_WARN_INPUT_NAME), (Dialog.Result sel)=> {
					m_SearchInput.text = string.Empty;}, false);
		}
		else
		{
			if(m_SearchInput.text.Length > 40)
			{
				Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.OK, MessageManager.I.GetMessage(Message.Common_msg.FRIEND_WARN_TOO_LONG_NAME), (Dialog.Result sel)=> {
						m_SearchInput.text = string.Empty;}, false);
			} 
			else
			{
				// The search dialog is closed inside CreateFriendList, and only after a successful
				// response.
				CreateFriendList(UI_FriendList.DispType.SEARCH_BY_NAME, 0, false);
			}
		}
	}

	// for message.
	public void OpenMessagePage()
	{
		// Three gates run in order: birthday registration, then the community privacy agreement,
		// then the message list request with fade.
		if (OutGameManager.I.IsChangingScene())
		{
			return;
		}
		// Reactivates this object in case a community close destroyed its lists. The y offset of
		// 20 is applied only once the agreement flag is already true.
		System.Action OpenMessagePageAction = () => {
			gameObject.SetActive(true);
			if (GlobalDataManager.I.m_Config.readCommunityAgreementKr == true)
			{
				gameObject.transform.localPosition = new Vector3(0, 20, 0);
			}
			CreateFriendList (UI_FriendList.DispType.MESSAGE, 0, true);
		};

		// 메세지 수신 거부 판단.
		System.Action acOpenFriendMessageBefroedWhenBirthdayRegisted = delegate() {
			if (GlobalDataManager.I.m_Config.readCommunityAgreementKr == true)
			{
				OpenMessagePageAction();
			}
			else
			{
				// A Yes on the privacy caution opens the page and records the agreement. A No
				// leaves the screen unchanged.
				Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.YesNo, Singleton<MessageManager>.I.GetMessage(Message.Common_msg.SYS_FRIEND_MESSAGE_PRIVACY_CAUTION) ,
					(Dialog.Result sel) =>
					{
						if ( sel == Dialog.Result.Yes )
						{
							// '예' 선택한 경우.
							OpenMessagePageAction();
							// The flag is set after OpenMessagePageAction has run, so on the first
							// agreement the action still sees false and skips the y offset.
							GlobalDataManager.I.m_Config.readCommunityAgreementKr = true;
						}
						// '아니오' 선택한 경우 아무것도 하지 않음.
					}, false);
			}
		};

		// 생일 등록 완료 이력이 없으면 입력을 받는다.
		if (UI_InputBirthday.hasUserRegisterBirthDay())
		{
			acOpenFriendMessageBefroedWhenBirthdayRegisted();
		}
		else
		{
			// After the birthday is registered, this re-enters OpenMessagePage. That re-checks the
			// registration and then moves on to the agreement gate.
			CheckBirthday(() => {OpenMessagePage();});
		}
	}

	/// <summary>
	/// Both close paths destroy the birthday input prefab. Only a completed registration runs
	/// oncomplete; a refusal shows a warning instead.
	/// </summary>
	void CheckBirthday(System.Action oncomplete = null)
	{
		GameObject birthdayObject = (GameObject)GameObject.Instantiate(Resources.Load("UI/Prefabs/UI_InputBirthday"));
		birthdayObject.transform.parent = Singleton<UIManager>.I.SystemGUICamera.transform;
		birthdayObject.transform.localScale = Vector3.one;
		birthdayObject.transform.localPosition = Vector3.zero;
		var inputBirthday = birthdayObject.GetComponent<UI_InputBirthday>();
		inputBirthday.Setup();
		inputBirthday.m_OnClose = delegate(bool bRegister){
			if (bRegister)
			{
				Destroy(inputBirthday.gameObject);
				if (oncomplete != null)
				{
					oncomplete();
				}
			}
			else
			{
				Destroy(inputBirthday.gameObject);
				Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.OK, Singleton<MessageManager>.I.GetMessage(Message.Common_msg.SYS_WARN_BIRTHDAY_TO_SEND_MSG), null, false);
			}
		};
	}

	public void OpenMessagePageWithoutFade()
	{
		// Only switches pages. No request is made, so the message page shows whatever list is
		// already parented under it.
		disableAllPages();

		m_MessagePage.SetActive(true);
	}

	/// <summary>
	/// Sends one message to every user currently in m_FriendList's items, so m_FriendList must
	/// exist. The text is validated the same way as in ExeSendMessage, but on the label.
	/// </summary>
	public void ExeSendMessageAll()
	{
		if(m_MessageDetailInputLabel.text.Trim().Length == 0)
		{
			Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.OK, MessageManager.I.GetMessage(Message.Common_msg.FRIEND_WARN_INPUT_MESSAGE), (Dialog.Result sel)=> {
					m_MessageDetailInputLabel.text = string.Empty;}, false);
		}
		else if(m_MessageDetailInputLabel.text.Length > 40)
		{
			Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.OK, MessageManager.I.GetMessage(Message.Common_msg.FRIEND_WARN_TOO_LONG_MESSAGE), (Dialog.Result sel)=> {
					m_MessageDetailInputLabel.text = string.Empty;}, false);
		}
		else
		{
			MessagePost requestPram = new MessagePost();
			var friendUserIdList = new List<int>();
			// Recipient ids come from the items already loaded into the list, so pages that were
			// never fetched are not included.
			foreach (UI_FriendListItem item in m_FriendList.m_ItemList)
			{
				friendUserIdList.Add(item.m_FriendInfo.userInfo.id);
			}
			requestPram.friendUserIdList = friendUserIdList;

			requestPram.message  = m_MessageDetailInputLabel.text;
			// Blocks input until the response arrives. The response handler lifts it before any
			// case runs.
			Singleton<UIManager>.I.CommonUI.FrontalCollider = true;
			NetworkManager.I.Request<MessagePost, FriendModel>(
				"ajax/friend/sendmessage",
				requestPram,
				(FriendModel ret) =>
				{
					Singleton<UIManager>.I.CommonUI.FrontalCollider = false;
					switch (ret.Error)
					{
					case App.Network.Error.None:
						// Only success clears the input; the error cases leave the text in place
						// for editing or retry.
						m_MessageDetailInputLabel.text = string.Empty;
						break;
					case App.Network.Error.ERR_FRIEND_MESSAGE_DETAIL_LIST_DB_ERROR:
						Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.OK, ret.Error, (Dialog.Result sel)=> { OpenTopPage();});
						break;
						// 커뮤니티 부적절표현 차단.
					case App.Network.Error.ERR_WCAT_INVALID_WORD:
						Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.OK, ret.Error, null);
						break;
					default:
						// Yes calls the whole method again, so the label is read again and the
						// recipients are rebuilt. No goes to the Fatal scene.
						Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.YesNo, ret.Error,
							(Dialog.Result sel)=> { if(sel == Dialog.Result.Yes) ExeSendMessageAll(); else SceneManager.ChangeOutGame(OutGameManager.Scene.Fatal);});
						break;
					}
				}
			);
		}
	}

	// for message top.
	public void OnButton_MessageFriendSort()
	{
		// Cycles through the sort modes, with Max used as the count. For example, Favorite (1) + 1
		// = 2, and 2 % 2 = 0, which is NoRead. The message list is then reloaded without fade.
		m_messageSort = (MessageSort)(((int)m_messageSort + 1) % (int)MessageSort.Max);
		SetupMessegeFriendSortButtonLabel();
		CreateFriendList (UI_FriendList.DispType.MESSAGE, 0, false);
	}

	private void SetupMessegeFriendSortButtonLabel()
	{
		// BLANK is the fallback for any value that no case covers.
		Message.Common_msg	label = Message.Common_msg.BLANK;
		switch (m_messageSort)
		{
		case MessageSort.NoRead: 	label = Message.Common_msg.FRIEND_MESSAGE_SORT_NOREAD; 	break;
		case MessageSort.Favorite:	label = Message.Common_msg.CMN_FAVORITE; 				break;
		}

		m_messageFriendSortButtonLabel.text = MessageManager.I.GetMessage( label );
	}

	/// <summary>
	/// Opens one friend's message detail page, unless that friend is refused.
	/// </summary>
	private void OpenMessageDetailPage(FriendInfo friendInfo, int page, bool bWithFade)
	{
		// '拒否' 상태.
		if( !friendInfo.IsPermitted )
		{
			// "@@" in the server-provided prohibit message becomes a line break before the message
			// is shown. The page does not change.
			string replaceProhibitMessage = friendInfo.prohibitMessage.Replace("@@", "\n");
			Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.OK, replaceProhibitMessage, null, false);
			return;
		}
		
		// YOU는 입력할 수 없다.
		m_MessageDetailInputLabel.text = string.Empty;
		// Ids of zero or below hide the input and the send button, but the message history still
		// loads.
		if (friendInfo.userInfo.id <= 0)
		{
			m_MessageDetailInput.gameObject.SetActive(false);
			m_MessageDetailSendButton.gameObject.SetActive(false);
		}
		else
		{
			m_MessageDetailInput.gameObject.SetActive(true);
			m_MessageDetailSendButton.gameObject.SetActive(true);
		}

		// The page argument is not passed on, so the detail list always loads page 0.
		// ExeSendMessage's refresh therefore also returns to the first page.
		CreateFriendMessageList(friendInfo, 0, bWithFade);
	}

	/// <summary>
	/// The dialog is parented to this screen. Each button calls the matching Exec method, and only
	/// in that method's success callback does it refresh the dialog, the list and the local
	/// counters.
	/// </summary>
	private void OpenFriendDetailDialog(FriendInfo friendInfo)
	{
		var friendDetailObj = (GameObject)Instantiate(m_FriendDetailPrefab);
		friendDetailObj.transform.parent = this.transform;
		friendDetailObj.transform.localPosition = Vector3.zero;
		friendDetailObj.transform.localScale = Vector3.one;

		var friendDetail = friendDetailObj.GetComponent<UI_FriendDetail>();
		friendDetail.Open(friendInfo);
		friendDetail.m_OnButtonClose = _friendDetail => {
			friendDetail.Close(() => {Destroy(friendDetailObj);});
		};
		friendDetail.m_OnButtonFollow = _friendDetail => {
			ExecFollow(friendInfo, _ => {
				friendDetail.UpdateView();
				if (m_FriendList != null) m_FriendList.UpdateAllItems();
				OnFollowSuccess();
			});
		};
		friendDetail.m_OnButtonUnFollow = _friendDetail => {
			ExecUnfollow(friendInfo, _ => {
				friendDetail.UpdateView();
				if (m_FriendList != null) m_FriendList.UpdateAllItems();
				OnUnfollowSuccess();
			});
		};
		// After deletion, the dialog closes and the follow or follower list reloads with fade.
		// UpdateAllItems then runs on the list that is still present, because the reload replaces
		// it only when its response arrives.
		friendDetail.m_OnButtonDeleteFollow = _friendDetail => {
			ExecDeleteFollow(friendInfo, _ => {
				friendDetail.UpdateView();
				friendDetail.Close(() => {Destroy(friendDetailObj);});

				if (m_IsFollowerPage)
				{
					OpenFollowerPage();
				}
				else
				{
					OpenFollowPage();
				}
				if (m_FriendList != null) m_FriendList.UpdateAllItems();
				OnDeleteFollowSuccess();
			});
		};
		// Favorite changes touch only the matching list item, and they leave the top counters
		// unchanged.
		friendDetail.m_OnButtonFavorite = detail => {
			ExecFavorite(friendInfo, true, info => {
				friendDetail.UpdateView();
				if (m_FriendList != null) m_FriendList.UpdateItem(friendInfo);
			});
		};
		friendDetail.m_OnButtonUnFavorite = detail => {
			ExecFavorite(friendInfo, false, info => {
				friendDetail.UpdateView();
				if (m_FriendList != null) m_FriendList.UpdateItem(friendInfo);
			});
		};
	}

	/// <summary>
	/// Counter edits here and below adjust the cached top data locally, so RefreshFriendTopInfo can
	/// redraw without asking the server.
	/// </summary>
	private void OnFollowSuccess()
	{
		if (m_FriendTopParam != null)
		{
			m_FriendTopParam.followNum += 1;
			RefreshFriendTopInfo();
		}
	}

	private void OnUnfollowSuccess()
	{
		if (m_FriendTopParam != null)
		{
			m_FriendTopParam.followNum -= 1;
			RefreshFriendTopInfo();
		}
	}

	/// <summary>
	/// followerNum is floored at 0: a value of 0 stays 0, and 3 becomes 2.
	/// </summary>
	private void OnDeleteFollowSuccess()
	{
		if (m_FriendTopParam != null)
		{
			if (m_FriendTopParam.followerNum > 0)
			{
				m_FriendTopParam.followerNum -= 1;
			}
			RefreshFriendTopInfo();
		}
	}

	/// <summary>
	/// Trims first, and then validates and sends the trimmed text. The text has special characters
	/// removed and is JSON-escaped before it goes into the request.
	/// </summary>
	public void ExeSendMessage()
	{
		var messageText = this.m_MessageDetailInputLabel.text.Trim();
		if(messageText.Length == 0) {
			Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.OK, MessageManager.I.GetMessage(Message.Common_msg.FRIEND_WARN_INPUT_MESSAGE), (Dialog.Result sel)=> {
				m_MessageDetailInputLabel.text = string.Empty;}, false);
			return;
		}
		if(messageText.Length > 40)
		{
			Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.OK, MessageManager.I.GetMessage(Message.Common_msg.FRIEND_WARN_TOO_LONG_MESSAGE), (Dialog.Result sel)=> {
				m_MessageDetailInputLabel.text = string.Empty;}, false);
			return;
		}

		MessagePost	requestParam = new MessagePost();
		// The recipient is the friend of the open message-detail list, so m_FriendMessageList must
		// exist.
		FriendInfo	friendInfo = m_FriendMessageList.GetComponent<UI_FriendMessageList>().m_FriendInfo;
		requestParam.friendUserIdList.Add(friendInfo.userInfo.id);
		requestParam.message = JsonEscape.escape( JsonEscape.removeSpecialChars(messageText) );
		Singleton<UIManager>.I.CommonUI.FrontalCollider = true;
		NetworkManager.I.Request<MessagePost, FriendModel>(
			"ajax/friend/sendmessage",
			requestParam,
			(FriendModel ret) =>
			{
				Singleton<UIManager>.I.CommonUI.FrontalCollider = false;
				switch (ret.Error)
				{
				case App.Network.Error.None:
						m_MessageDetailInput.value = string.Empty;
						// Success clears the input and reloads the detail list without fade, which
						// shows the newly sent message.
						OpenMessageDetailPage(friendInfo, m_FriendMessageList.GetComponent<UI_FriendMessageList>().m_Page, false);
						break;
				case App.Network.Error.ERR_FRIEND_MESSAGE_DETAIL_LIST_DB_ERROR:
						Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.OK, ret.Error, (Dialog.Result sel)=> { OpenTopPage();});
						break;
				case App.Network.Error.ERR_WCAT_INVALID_WORD:
						Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.OK, ret.Error, null);
						break;
				default:
						Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.YesNo, ret.Error,
							(Dialog.Result sel)=> { if(sel == Dialog.Result.Yes) ExeSendMessage(); else SceneManager.ChangeOutGame(OutGameManager.Scene.Fatal);});
						break;
				}
			}
			);
	}

	// 친구 리스트.
	void CreateFriendList(UI_FriendList.DispType dispType, int page, bool bWithFade)
	{
		// Either starts a fade-out or raises the collider. The response handler ends the matching
		// one at its bottom, for success and for errors alike.
		if (bWithFade)
		{
			TransitionManager.I.FadeOut(0f, 0.3f);
		}
		else
		{
			Singleton<UIManager>.I.CommonUI.FrontalCollider = true;
		}
		RequestFriendList(dispType, page,
			(FriendModel ret)=>
			{
				// If a scene change began during the request, all pages are hidden and the handler
				// returns. This skips the closing fade-in, although disableAllPages does lift the
				// collider.
				if (OutGameManager.I.IsChangingScene())
				{
					disableAllPages();
					return;
				}
				switch (ret.Error)
				{
				case App.Network.Error.None:
					if (m_FriendList != null)
						Object.Destroy(m_FriendList.gameObject);

					disableAllPages();

					// Follow, follower and message lists sit 15 units up. The search cases below
					// move their list to -16.
					var placePosition = Vector3.up * 15f;

					// m_FollowPage is only the starting value; each listed case replaces it with
					// its own container.
					var dispPlaceGameObject = m_FollowPage;
					var friendListPrefab = m_FriendListPrefab;
					switch (dispType)
					{
					case UI_FriendList.DispType.FOLLOW:
						dispPlaceGameObject = m_FollowPlaceFriendList;
						m_FollowPage.SetActive(true);
						break;
					case UI_FriendList.DispType.FOLLOWER:
						dispPlaceGameObject = m_FollowerPlaceFriendList;
						m_FollowerPage.SetActive(true);
						break;
					case UI_FriendList.DispType.SEARCH_BY_LEVEL:
						dispPlaceGameObject = m_SearchPlaceFriendList;
						friendListPrefab = m_FriendListSearchPrefab;
						placePosition = Vector3.up * -16;
						m_SearchPage.SetActive(true);
						break;
					case UI_FriendList.DispType.SEARCH_BY_NAME:
						dispPlaceGameObject = m_SearchPlaceFriendList;
						friendListPrefab = m_FriendListSearchPrefab;
						placePosition = Vector3.up * -16;
						m_SearchPage.SetActive(true);
						CloseSearchDialog();
						break;
					case UI_FriendList.DispType.MESSAGE:
						// 한국.
						if (GlobalDataManager.I.m_Player.info.IsShowCommunityButton == true)
						{
							if (m_CommunityCloseButton == null)
							{
								m_CommunityCloseButton = GameObject.Instantiate(Resources.Load("UI/Prefabs/UI_KR/UI_CommunityCloseButton")) as GameObject;
								m_CommunityCloseButton.transform.parent = m_MessagePage.transform;
								m_CommunityCloseButton.transform.localPosition = new Vector3(270, 366, 0);
								m_CommunityCloseButton.transform.localScale = Vector3.one;
								GameObject closeBtn = m_CommunityCloseButton.transform.Find("CommunityCloseButton").gameObject;
								UIButtonMessage closeMessage = closeBtn.GetComponent<UIButtonMessage>();
								closeMessage.functionName = "OnButton";
								closeMessage.target = this.gameObject;

								// The community close button takes over from the page's normal
								// back button, so the back button is hidden.
								m_MessagePage.transform.Find("Button (btn_back)").gameObject.SetActive(false);
							}

							if (m_CommunitySearchInput == null)
							{
								GameObject communityInputGo = GameObject.Instantiate(Resources.Load("UI/Prefabs/UI_KR/UI_CommunityInput")) as GameObject;
								communityInputGo.transform.parent = m_MessagePage.transform;
								communityInputGo.transform.localPosition = Vector3.zero;
								communityInputGo.transform.localScale = Vector3.one;
								communityInputGo.SetActive(true);

								m_CommunitySearchInput = communityInputGo.transform.Find("Input").GetComponent<UIInput>();
								m_CommunitySearchInputLabel = m_CommunitySearchInput.transform.Find("Label").GetComponent<UILabel>();
								m_CommunitySearchButton = communityInputGo.transform.Find("Button (btn_search_mutual_friend)").GetComponent<UIButton>();
								UIButtonMessage searchButtonMessage = m_CommunitySearchButton.transform.GetComponent<UIButtonMessage>();
								// The community search button is wired by method name to
								// ExeSearchMutualFollow on this object.
								searchButtonMessage.functionName = "ExeSearchMutualFollow";
								searchButtonMessage.target = this.gameObject;
							}

							// 개인정보취급방침.
							if (m_CommunityPrivacyGO == null)
							{
								m_CommunityPrivacyGO = GameObject.Instantiate(Resources.Load("UI/Prefabs/UI_KR/UI_CommunityPolicy")) as GameObject;
								m_CommunityPrivacyGO.transform.parent = m_MessagePage.transform;
								m_CommunityPrivacyGO.transform.localPosition = new Vector3(0, -468, 0);
								m_CommunityPrivacyGO.transform.localScale = Vector3.one;
							}
						}

						dispPlaceGameObject = m_MessagePlaceFriendList;
						m_MessagePage.SetActive(true);
						break;
					}

					var go = (GameObject)Instantiate(friendListPrefab);
					go.transform.parent = dispPlaceGameObject.transform;
					go.transform.localPosition = placePosition;
					go.transform.localScale = Vector3.one;
					m_FriendList = go.GetComponent<UI_FriendList>();
					// Community message lists get the shared panel depth and a fixed clip region.
					// Both are skipped if the prefab has no UIPanel.
					if (GlobalDataManager.I.m_Player.info.IsShowCommunityButton == true && dispType == UI_FriendList.DispType.MESSAGE)
					{
						UIPanel panel = go.GetComponent<UIPanel>();
						if (panel != null)
						{
							panel.depth = COMMUNITY_FRIEND_LIST_PANEL_DEPTH;
							panel.baseClipRegion = new Vector4(0, 30, 800, 640);
						}
					}
					// The list is filled first, and then its callbacks are routed back to this
					// screen for detail pages, paging and counter updates.
					m_FriendList.CreateFriendList(ret, dispType);
					m_FriendList.m_OpenMessageDetailPage = OpenMessageDetailPage;
					m_FriendList.m_OpenFriendDetailDialog = OpenFriendDetailDialog;
					m_FriendList.m_RequestNextPageItems = OnRequestNextFriendListPage;
					m_FriendList.m_FollowSuccess = OnFollowSuccess;
					m_FriendList.m_UnfollowSuccess = OnUnfollowSuccess;
					m_FriendList.m_DeleteFollowSuccess = OnDeleteFollowSuccess;

					// Only the message list has a sort button, so its label is refreshed for that
					// type alone.
					switch (dispType)
					{
					case UI_FriendList.DispType.MESSAGE:
						SetupMessegeFriendSortButtonLabel();	
						break;
					}
					break;
				default:
					// Any list error shows an OK dialog and then leaves for the Fatal scene, with
					// no retry.
					Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.OK, ret.Error, (Dialog.Result sel)=> { SceneManager.ChangeOutGame(OutGameManager.Scene.Fatal);});
					break;
				}
				if (bWithFade)
				{
					TransitionManager.I.FadeIn(0f, 0.3f);
				}
				else
				{
					Singleton<UIManager>.I.CommonUI.FrontalCollider = false;
				}
			}
		);
	}

	/// <summary>
	/// Appends one more page to an existing list. Any error leaves for the Fatal scene directly,
	/// without a dialog.
	/// </summary>
	private void OnRequestNextFriendListPage(UI_FriendList friendList, int page)
	{
		var dispType = friendList.m_DispType;
		RequestFriendList(dispType, page,
		   	(FriendModel ret)=>
		   	{
				switch (ret.Error)
				{
				case App.Network.Error.None:
					friendList.AddListItems(ret, page);
					break;
				default:
					SceneManager.ChangeOutGame(OutGameManager.Scene.Fatal);
					break;
				}
			}
		);
	}

	/// <summary>
	/// Appends one more page of messages. An error offers a retry of the same page or the Fatal
	/// scene.
	/// </summary>
	private void OnRequestNextFriendMessageListPage(UI_FriendMessageList messageList, int page)
	{
		var friend = messageList.m_FriendInfo;
		RequestMessageList(friend, page,
			(MessageModel ret)=>
			{
				switch (ret.Error)
				{
				case App.Network.Error.None:
					messageList.AddListItems(ret, page);
					break;
				default:
					Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.YesNo, ret.Error,
						(Dialog.Result sel)=> { if(sel == Dialog.Result.Yes) OnRequestNextFriendMessageListPage(messageList, page); else SceneManager.ChangeOutGame(OutGameManager.Scene.Fatal);});
					break;
				}
			}
		);
	}

	// 메시지 리스트.
	void CreateFriendMessageList(FriendInfo friendInfo, int page, bool bWithFade)
	{
		// Same fade-or-collider pattern as CreateFriendList. Here, however, the fade-in or
		// collider release happens only on success.
		if (bWithFade)
		{
			TransitionManager.I.FadeOut(0f, 0.3f);
		}
		else
		{
			Singleton<UIManager>.I.CommonUI.FrontalCollider = true;
		}
		RequestMessageList (friendInfo, page,
			// 메시지 리스트 가져온 후 처리.
			(MessageModel ret)=>
			{
				switch (ret.Error)
				{
				case App.Network.Error.None:
					// The previous message list GameObject is destroyed before its replacement is
					// created, so only one detail list exists at a time.
					if (m_FriendMessageList != null)
					{
						Object.Destroy(m_FriendMessageList);
					}

					m_FriendMessageList = (GameObject)Instantiate(m_FriendMessageListPrefab);
					// 한국 && 지역탭 && 커뮤니티 메시지 탭 후 메시지 리스팅시.
					if (GlobalDataManager.I.m_Player.info.IsShowCommunityButton  == true && m_MessageDetailPage != null && OutGameManager.I.GetCurrentScene() == OutGameManager.Scene.Area)
					{
						UIPanel panel = m_FriendMessageList.GetComponent<UIPanel>();
						if (panel != null)
						{
							panel.depth = COMMUNITY_FRIEND_LIST_PANEL_DEPTH;
						}
					}
					m_FriendMessageList.transform.parent = m_MessageDetailPlaceMessageList.transform;
					m_FriendMessageList.transform.localPosition = Vector3.zero;
					m_FriendMessageList.transform.localScale = Vector3.one;
					
					disableAllPages();

					m_MessageDetailPage.SetActive(true);

					var messageList = m_FriendMessageList.GetComponent<UI_FriendMessageList>();
					messageList.CreateItemList(ret, friendInfo, page);
					messageList.m_RequestNextPageItems = OnRequestNextFriendMessageListPage;
					if (bWithFade)
					{
						TransitionManager.I.FadeIn(0f, 0.3f);
					}
					else
					{
						Singleton<UIManager>.I.CommonUI.FrontalCollider = false;
					}

					#region("MESSAGE_BADGE")
					// 메시지 읽은 처리 후 , 메시지 아이템 갱신.
					GlobalDataManager.I.m_Player.status.noReadNum = Mathf.Max(GlobalDataManager.I.m_Player.status.noReadNum - friendInfo.noReadNum, 0);
					// The line above has just subtracted this friend's unread count from the
					// global count, floored at 0; for example, global 5 and friend 7 give 0.
					// Zeroing the friend's own count stops a later open from subtracting it again.
					friendInfo.noReadNum = 0;
					if (GlobalDataManager.I.m_Player.info.IsShowCommunityButton == true)
					{
						// In the Area scene, the community button's badge is refreshed with the
						// new global count, but only while that button is active.
						UI_Area currentScene = OutGameManager.I.CurrentGroup as UI_Area;
						if (currentScene != null && currentScene.m_MapInfo.m_AreaMenu.communityButtonKr.gameObject.activeInHierarchy)
						{
							var communityBtn = currentScene.m_MapInfo.m_AreaMenu.communityButtonKr;
							communityBtn.UpdateBadge(GlobalDataManager.I.m_Player.status.noReadNum);
						}
					}


                    if (OutGameManager.IsValid() == true)
                    {
                        OutGameManager.I.Menu.RefreshTopMenu();
                    }

					#endregion

					// Redraws the friend list rows so the read friend no longer shows unread
					// messages. This requires m_FriendList to be set.
					m_FriendList.UpdateAllItems();
					break;
				default:
					Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.OK, ret.Error, (Dialog.Result sel)=> { SceneManager.ChangeOutGame(OutGameManager.Scene.Fatal);});
					break;
				}
			}
		);
	}

	/// <summary>
	/// Builds "ajax/friend/" plus a suffix chosen by type, and always sends page. For example,
	/// FOLLOWER gives "ajax/friend/followerlist". Other fields are filled only for their own type,
	/// and a type with no case is posted to the bare prefix.
	/// </summary>
	private void RequestFriendList(UI_FriendList.DispType dispType, int page, System.Action<FriendModel> onComplete)
	{
		ListPost	listPost = new ListPost();
		listPost.page = page;

		var uri = "ajax/friend/";
		switch (dispType)
		{
		case UI_FriendList.DispType.FOLLOW:
			uri += "followlist";

			// The follow list sorts by favorite only when the top response enabled sorting.
			if(IsSortEneble)
            {
                listPost.sortFavorite = 1;
            }

			break;
		case UI_FriendList.DispType.FOLLOWER:
			uri += "followerlist";
			break;
		case UI_FriendList.DispType.SEARCH_BY_LEVEL:
			listPost.level = GlobalDataManager.I.m_Player.status.level;
			uri += "searchbylevel";
			break;
		case UI_FriendList.DispType.SEARCH_BY_NAME:
			// Uses the raw input text, untrimmed, as SearchByName checked it.
			listPost.name = m_SearchInput.text;
			uri += "searchbyname";
			break;
		case UI_FriendList.DispType.MESSAGE:
			uri += "messagelist";

			if (IsSortEneble)
			{
				// Sends exactly one sort flag, matching the current cycle position of
				// m_messageSort.
				switch (m_messageSort)
				{
				    case MessageSort.NoRead:
					    listPost.sortNoRead = 1;
					    break;
				    case MessageSort.Favorite:
					    listPost.sortFavorite = 1;
					    break;
				}
			}
			break;
		}

		NetworkManager.I.Request<ListPost, FriendModel>(uri, listPost, onComplete);
	}

	/// <summary>
	/// Requests one page of messages exchanged with the given friend's user id.
	/// </summary>
	private void RequestMessageList(FriendInfo friendInfo, int page, System.Action<MessageModel> onComplete)
	{
		MessageDetailPost requestParam = new MessageDetailPost();
		requestParam.friendUserId = friendInfo.userInfo.id;
		requestParam.page = page;
		NetworkManager.I.Request<MessageDetailPost, MessageModel>(
			"ajax/friend/messagedetaillist",
			requestParam, onComplete);
	}

	private void NextMessageDetailPage()
	{
		// Clamps to the last page. For example, m_Page 2 with m_PageNumMax 3 gives 3, which is
		// reduced to 2.
		var friendMessageList = m_FriendMessageList.GetComponent<UI_FriendMessageList>();
		
		var page = friendMessageList.m_Page + 1;
		if(page > friendMessageList.m_PageNumMax-1) page = friendMessageList.m_PageNumMax-1;
		
		CreateFriendMessageList(friendMessageList.m_FriendInfo, page, false);
	}
	
	private void PrevMessageDetailPage()
	{
		var friendMessageList = m_FriendMessageList.GetComponent<UI_FriendMessageList>();
		
		// Clamps to 0, so the first page reloads itself instead of requesting page -1.
		var page = friendMessageList.m_Page - 1;
		if(page < 0) page = 0;
		
		CreateFriendMessageList(friendMessageList.m_FriendInfo, page, false);
	}

	/// <summary>
	/// Besides hiding every page, this lifts the collider. CreateFriendList's success path relies
	/// on that before it ends its own block.
	/// </summary>
	private void disableAllPages()
	{
		m_TopPage.SetActive(false);
		m_FollowPage.SetActive(false);
		m_FollowerPage.SetActive(false);
		m_SearchPage.SetActive(false);
		m_MessagePage.SetActive(false);
		m_MessageDetailPage.SetActive(false);
		Singleton<UIManager>.I.CommonUI.FrontalCollider = false;
	}


	#region [Button Pressed & etc.]

	/// <summary>
	/// Request body for list and search calls. The sort fields use 1 to turn a sort on and
	/// otherwise keep the int default of 0.
	/// </summary>
	public class ListPost
	{
		public int page;
		public int level;
		public string name;
		public int sortFavorite;
		public int sortNoRead;
	}
	public class MessagePost {
		public string message;
		/// <summary>
		/// Created with the instance, so callers can Add ids straight away.
		/// </summary>
		public List<int> friendUserIdList = new List<int>();
	}
	public class MessageDetailPost
	{
		public int friendUserId;
		public int page;
	}

	#region [Message]

	/// <summary>
	/// Max is not a sort mode; it is the count used by the modulo in OnButton_MessageFriendSort.
	/// </summary>
	public enum MessageSort
	{
		NoRead,
		Favorite,
		Max
	}

	/// <summary>
	/// Starts at NoRead, the enum's zero value.
	/// </summary>
	MessageSort			m_messageSort;
    [SerializeField]
    UIButton            m_messageFriendSortButton;

	/// <summary>
	/// Does nothing when no friend list is open.
	/// </summary>
	public void ChangeInfoType()
	{
		if(m_FriendList == null)
			return;
		
		m_FriendList.ChangeInfoType();
	}
	
	/// <summary>
	/// Dispatches by the clicked GameObject's name. Names with no case are ignored.
	/// </summary>
	public void OnButton(GameObject buttonObj)
	{
		string buttonName = buttonObj.name;
		switch (buttonName)
		{
			case "Button Top Back":
				SceneManager.ChangeOutGame(OutGameManager.Scene.Area);
				break;
			case "CommunityCloseButton":
				// In the Area scene, the list and then this whole screen object are destroyed.
				// Elsewhere, the position is reset (undoing the message-page offset when agreed)
				// and the top page is shown.
				if (OutGameManager.I.GetCurrentScene() == OutGameManager.Scene.Area)
				{
					if(m_FriendList != null)
						Object.Destroy(m_FriendList.gameObject);
					Object.Destroy (this.gameObject);
				}
				else
				{
					if (GlobalDataManager.I.m_Config.readCommunityAgreementKr == true)
					{
						gameObject.transform.SetLocalPositionZero();
					}
					OpenTopPage();
				}
				break;
		}
	}
	#endregion [Message]

	#region [Friend]
	
	/// <summary>
	/// Raises the collider and sends a follow request. On success it lifts the collider, marks the
	/// friend as followed and calls onComplete. Limit errors show an OK dialog that lifts the
	/// collider without calling onComplete. Any other error keeps the collider up while offering a
	/// retry or the Fatal scene.
	/// </summary>
	public void ExecFollow(FriendInfo friendInfo, System.Action<FriendInfo> onComplete)
	{
		Singleton<UIManager>.I.CommonUI.FrontalCollider = true;
		FriendFollowSendParam param = new FriendFollowSendParam();

		param.friendUserId = friendInfo.userInfo.id;
		NetworkManager.I.Request<FriendFollowSendParam, FriendFollowModel>
		(
			FriendFollowModel.URL,
			param,
			(FriendFollowModel ret) =>
			{
				switch (ret.Error)
				{
				case App.Network.Error.None:
					Singleton<UIManager>.I.CommonUI.FrontalCollider = false;
					friendInfo.following = true;
					onComplete(friendInfo);
					break;
				case App.Network.Error.ERR_FRIEND_FOLLOW_MAX:
				case App.Network.Error.ERR_FRIEND_FOLLOWER_MAX:
					Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.OK, ret.Error, (Dialog.Result res) => { Singleton<UIManager>.I.CommonUI.FrontalCollider = false; });
					break;
				default:
					Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.YesNo, ret.Error,
						(Dialog.Result sel) => { if (sel == Dialog.Result.Yes) ExecFollow(friendInfo, onComplete); else SceneManager.ChangeOutGame(OutGameManager.Scene.Fatal); });
					break;
				}
			}
		);
	}
	
	/// <summary>
	/// Same pattern as ExecFollow. Here the DB error case is the one that ends with only an OK
	/// dialog, and success clears following.
	/// </summary>
	public void ExecUnfollow(FriendInfo friendInfo, System.Action<FriendInfo> onComplete)
	{
		Singleton<UIManager>.I.CommonUI.FrontalCollider = true;
		FriendUnfollowSendParam param = new FriendUnfollowSendParam();
	
		param.friendUserId = friendInfo.userInfo.id;
		NetworkManager.I.Request<FriendUnfollowSendParam, FriendUnfollowModel>
		(
			FriendUnfollowModel.URL,
			param,
			(FriendUnfollowModel ret) =>
			{
				switch (ret.Error)
				{
				case App.Network.Error.None:
					Singleton<UIManager>.I.CommonUI.FrontalCollider = false;
					friendInfo.following = false;
					onComplete(friendInfo);
					break;
				case App.Network.Error.ERR_FRIEND_UNFOLLOW_SET_DB_ERROR:
					Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.OK, ret.Error, (Dialog.Result res) => { Singleton<UIManager>.I.CommonUI.FrontalCollider = false; });
					break;
				default:
					Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.YesNo, ret.Error,
						(Dialog.Result sel) => { if (sel == Dialog.Result.Yes) ExecUnfollow(friendInfo, onComplete); else SceneManager.ChangeOutGame(OutGameManager.Scene.Fatal); });
					break;
				}
			}
		);
	}

	/// <summary>
	/// Same pattern as ExecUnfollow, posted to the delete-follow URL. Success also clears following
	/// on the FriendInfo.
	/// </summary>
	public void ExecDeleteFollow(FriendInfo friendInfo, System.Action<FriendInfo> onComplete)
	{
		Singleton<UIManager>.I.CommonUI.FrontalCollider = true;
		FriendDeleteFollowSendParam param = new FriendDeleteFollowSendParam();

		param.friendUserId = friendInfo.userInfo.id;
		NetworkManager.I.Request<FriendDeleteFollowSendParam, FriendDeleteFollowModel>
		(
			FriendDeleteFollowModel.URL,
			param,
			(FriendDeleteFollowModel ret) =>
			{
				switch (ret.Error)
				{
				case App.Network.Error.None:
					Singleton<UIManager>.I.CommonUI.FrontalCollider = false;
					friendInfo.following = false;
					onComplete(friendInfo);
					break;
				case App.Network.Error.ERR_FRIEND_UNFOLLOW_SET_DB_ERROR:
					Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.OK, ret.Error, (Dialog.Result res) => { Singleton<UIManager>.I.CommonUI.FrontalCollider = false; });
					break;
				default:
					Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.YesNo, ret.Error,
						(Dialog.Result sel) => { if (sel == Dialog.Result.Yes) ExecDeleteFollow(friendInfo, onComplete); else SceneManager.ChangeOutGame(OutGameManager.Scene.Fatal); });
					break;
				}
			}
		);
	}

	/// <summary>
	/// cancel is 0 to add a favorite and 1 to remove one. IsFavorite changes only after the server
	/// accepts; a limit error just lifts the collider.
	/// </summary>
	public void ExecFavorite(FriendInfo friendInfo, bool isFavorite, System.Action<FriendInfo> onComplete)
	{
		Singleton<UIManager>.I.CommonUI.FrontalCollider = true;
		
		var requestParam = new FriendFavoriteSendParam();
		requestParam.toUserIds.Add(friendInfo.userInfo.id);
		requestParam.cancel = isFavorite ? 0 : 1;
		NetworkManager.I.Request<FriendFavoriteSendParam, FriendFavoriteModel>
		(
			FriendFavoriteModel.URL,
			requestParam,
			(FriendFavoriteModel ret) =>
			{
				switch (ret.Error)
				{
				case App.Network.Error.None:
					Singleton<UIManager>.I.CommonUI.FrontalCollider = false;
					friendInfo.IsFavorite = isFavorite;
					onComplete(friendInfo);
					break;
				case App.Network.Error.ERR_FRIEND_FAVORITE_LIMIT:
					Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.OK, ret.Error, result => {
						Singleton<UIManager>.I.CommonUI.FrontalCollider = false;
					}
					);
					break;
				default:
					Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.YesNo, ret.Error,
						result => { if (result == Dialog.Result.Yes) ExecFavorite(friendInfo, isFavorite, onComplete); else SceneManager.ChangeOutGame(OutGameManager.Scene.Fatal); }
					);
					break;
				}
			}
		);
	}
	
	#endregion [Friend]

	/// <summary>
	/// On success, stores the top data, the global favorite-open flag and the sort flag, and shows
	/// or hides the sort button, all before calling onComplete. A retry reuses the same onComplete.
	/// </summary>
	public void RequestFriendTop(System.Action onComplete)
	{
		Singleton<UIManager>.I.CommonUI.FrontalCollider = true;
		FriendTopSendParam param = new FriendTopSendParam();
		NetworkManager.I.Request<FriendTopSendParam, FriendTopModel>
		(
			FriendTopModel.URL,
			param,
			(FriendTopModel ret) =>
			{
				switch (ret.Error)
				{
				case App.Network.Error.None:
					Singleton<UIManager>.I.CommonUI.FrontalCollider = false;
					m_FriendTopParam = ret.result;
					GlobalDataManager.I.IsFavoriteFriendOpen = ret.result.IsFavoriteOpen;
                    IsSortEneble = ret.result.IsSortEneble;
                    m_messageFriendSortButton.gameObject.SetActive( IsSortEneble );
					onComplete();
					break;
				default:
					Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.YesNo, ret.Error, (Dialog.Result sel) => { if (sel == Dialog.Result.Yes) RequestFriendTop(onComplete); else SceneManager.ChangeOutGame(OutGameManager.Scene.Fatal); });
					break;
				}
			}
		);
	}
	#endregion [Button Pressed & etc.]

	#region [Community]

	/// <summary>
	/// 커뮤니티 최초 진입 시도 시점에 호출됨. 
	/// </summary>
	public void OpenCommunityKr(System.Action<bool> onComplete)
	{
		// Loads the top data first, so the sort settings are set, and then goes through the
		// birthday and agreement gates of OpenMessagePage.
		RequestFriendTop(
			()=>
			{
				OpenMessagePage();
			}
			);
	}
    
	/// <summary>
	/// 한국) 검색 결과 리스트에서 Back 버튼 클릭시.
	/// </summary>
	protected void OpenCommunityTopPageKr()
	{
		// Undoes OpenSearchFriendPageKr by destroying the result list, hiding the back button,
		// restoring the community controls, and showing the main list again when a child with that
		// clone name exists.
		if (m_SearchFriendList != null)
			Object.Destroy(m_SearchFriendList.gameObject);

		m_CommunityBackButton.gameObject.SetActive(false);
		m_CommunitySearchInput.gameObject.SetActive(true);
		m_CommunitySearchButton.gameObject.SetActive(true);
		m_CommunityCloseButton.SetActive(true);
		m_CommunityPrivacyGO.SetActive(true);
		
		Transform TransFriendList = m_MessagePlaceFriendList.transform.FindChild("UI_FriendList(Clone)");
		if (TransFriendList != null) TransFriendList.gameObject.SetActive(true);
	}

	// 한국 친구 페이지에서 서치된 유저리스트 조회.
	protected void ExeSearchMutualFollow()
	{
		// Uses the same empty and 40-character checks as the message sender, and the same warning
		// texts, on trimmed input. The name is then stripped of special characters, JSON-escaped
		// and sent as page 0.
		var searchName = this.m_CommunitySearchInputLabel.text.Trim();
		if(searchName.Length == 0) {
			Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.OK, MessageManager.I.GetMessage(Message.Common_msg.FRIEND_WARN_INPUT_MESSAGE), (Dialog.Result sel)=> {
				m_CommunitySearchInputLabel.text = string.Empty;}, false);
		}
		else if(searchName.Length > 40)
		{
			Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.OK, MessageManager.I.GetMessage(Message.Common_msg.FRIEND_WARN_TOO_LONG_MESSAGE), (Dialog.Result sel)=> {
				m_CommunitySearchInputLabel.text = string.Empty;}, false);
		}
		else
		{
			var requestParam = new ListPost();
			requestParam.name = JsonEscape.escape( JsonEscape.removeSpecialChars(searchName) );
			requestParam.page = 0;

			Singleton<UIManager>.I.CommonUI.FrontalCollider = true;
			NetworkManager.I.Request<ListPost,FriendModel>
			(
				"ajax/korea/communitysearchfriend",
				requestParam,
				(FriendModel ret) => 
				{
					// The collider is lifted before any case runs, so every error dialog below
					// leaves input free.
					Singleton<UIManager>.I.CommonUI.FrontalCollider = false;
					switch (ret.Error)
					{
					default:
						Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.YesNo, ret.Error, (Dialog.Result sel)=> { if(sel == Dialog.Result.Yes) ExeSearchMutualFollow(); else SceneManager.ChangeOutGame(OutGameManager.Scene.Fatal); });
						break;
					case App.Network.Error.ERR_FRIEND_MESSAGE_DETAIL_LIST_DB_ERROR:
						// A DB error, after OK, runs OpenMessagePage again with its gates.
						Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.OK, ret.Error, (Dialog.Result sel)=> { OpenMessagePage();});
						break;
					case App.Network.Error.ERR_WCAT_INVALID_WORD:
						Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.OK, ret.Error, null);
						break;
					case App.Network.Error.None:
						OpenSearchFriendPageKr(ret);
						break;
					}
				}
			);
		}
	}

	/// <summary>
	/// Swaps the community top view for a result view. The input is cleared, the controls are
	/// hidden, the back button is shown and retargeted by name to OpenCommunityTopPageKr, and the
	/// main list is hidden.
	/// </summary>
	protected void OpenSearchFriendPageKr(FriendModel friendModel)
	{
		m_CommunitySearchInput.value = string.Empty;
		m_CommunitySearchInput.gameObject.SetActive(false);
		m_CommunitySearchButton.gameObject.SetActive(false);
		m_CommunityCloseButton.SetActive(false);
		m_CommunityPrivacyGO.SetActive(false);

		this.m_CommunityBackButton.gameObject.SetActive(true);

		Transform TransFriendList = m_MessagePlaceFriendList.transform.FindChild("UI_FriendList(Clone)");
		if (TransFriendList != null) TransFriendList.gameObject.SetActive(false);

		UIButtonMessage backBtn = this.m_CommunityBackButton.GetComponent<UIButtonMessage>();
		backBtn.target = this.gameObject;
		backBtn.functionName = "OpenCommunityTopPageKr";

		if (m_SearchFriendList != null)
			Object.Destroy(m_SearchFriendList.gameObject);

		GameObject go = (GameObject)Instantiate(Resources.Load("UI/Prefabs/UI_FriendList"));
		// Renaming keeps the result list from matching the "UI_FriendList(Clone)" lookup, so only
		// the main list is hidden and restored by that name.
		go.name = "CommunitySearchFriendResult";
		go.transform.parent = m_MessagePlaceFriendList.transform;
		go.transform.localPosition =  Vector3.up * 15;
		go.transform.SetLocalScaleOne();

		UIPanel friendListPanel = go.GetComponent<UIPanel>();
		if (friendListPanel != null)
		{
			friendListPanel.depth = COMMUNITY_FRIEND_LIST_PANEL_DEPTH;
		}

		m_SearchFriendList = go.GetComponent<UI_FriendList>();
		// Only the message-detail callback is assigned. A result row can open messages, but there
		// is no paging, detail dialog or counter update from this list.
		m_SearchFriendList.CreateFriendList(friendModel, UI_FriendList.DispType.MESSAGE);
		m_SearchFriendList.m_OpenMessageDetailPage = OpenMessageDetailPage;
	}
	#endregion [Community]

}
