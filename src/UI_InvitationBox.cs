/*
 * Shows the player's invite code and remaining invite count in an animated box, with share buttons
 * that post the invite code through SNS helpers. Awake picks the open and close tweens from the
 * background's tweeners by tweenGroup. Start resizes the layout, adds one more share button from a
 * prefab, fills the labels and plays the open tween. Close plays the close tween, and
 * OnCloseComplete destroys the box.
 */
using Message;
using UnityEngine;

public class UI_InvitationBox : MonoBehaviour
{
	[SerializeField] private UISprite m_SpriteBG;
	[SerializeField] private UILabel m_LabelRestNum;
	[SerializeField] private UILabel m_LabelInviteCode;
	[SerializeField] private UIButton m_ButtonMail;
	[SerializeField] private UIButton m_ButtonLine;
	[SerializeField] private UIButton m_ButtonTwitter;

	/// <summary>
	/// Instantiated in CreateKakaoButton at runtime, so it is not serialized.
	/// </summary>
	private UIButton m_ButtonKakao;

	private UITweener m_TweenOpen;
	private UITweener m_TweenClose;

	/////////////////////////////////////////////////
	// private
	/////////////////////////////////////////////////
	
	private void Awake()
	{
		var tweens = new System.Collections.Generic.List<UITweener>(m_SpriteBG.gameObject.GetComponents<UITweener>());
		// Start and Close use these tweens directly, so the background needs a tweener in each
		// group.
		m_TweenOpen = tweens.Find(i=>i.tweenGroup == (int)TweenGroup.Tween_Open);
		m_TweenClose = tweens.Find(i=>i.tweenGroup == (int)TweenGroup.Tween_Close);
	}

	public void Start()
	{
		ResizeWindow();
		CreateKakaoButton();

		m_TweenOpen.enabled = true;
		m_TweenOpen.ResetToBeginning();
		m_TweenOpen.PlayForward();

		// The message is a format string that receives canInviteCount.
		m_LabelRestNum.text = string.Format(Singleton<MessageManager>.I.GetMessage(Common_msg.SYS_INVITE_REST_NUM), Singleton<GlobalDataManager>.I.m_Player.status.canInviteCount);
		m_LabelInviteCode.text = Singleton<GlobalDataManager>.I.m_Player.info.inviteCode;

		// Each share button is shown only when its helper's IsEnabled returns true.
		m_ButtonMail.gameObject.SetActive(new SNS.SNSPostMail().IsEnabled());
		m_ButtonLine.gameObject.SetActive(new SNS.SNSPostLine().IsEnabled());
		m_ButtonTwitter.gameObject.SetActive(new SNS.SNSPostTwitter().IsEnabled());
		m_ButtonKakao.gameObject.SetActive(new SNS.SNSPostKakao().IsEnabled());
	}

	public void ResizeWindow()
	{
		var BG = m_SpriteBG.GetComponent<UIWidget>();
		BG.height = 830;

		// Only direct children of the background move; deeper objects follow their parents. For
		// example, a child at y = 100 moves to y = 165.
		var componentTransform = this.GetComponentsInChildren<Transform>();
		foreach (var child in componentTransform)
		{
			if (child.parent == m_SpriteBG.transform)
			{
				var pos = child.localPosition;
				child.localPosition = new Vector3(pos.x, pos.y + 65, pos.z);
			}
		}
	}

	private void CreateKakaoButton()
	{
		GameObject kakaoButtonObject = Instantiate(Resources.Load("UI/Prefabs/UI_KR/Button Kakao")) as GameObject;
		// The new button goes under the "InvitationBox" child, and the four share buttons are
		// placed in a 2-by-2 grid at x = ±90 and y = -125 or -295.
		var parentObj = transform.Find("InvitationBox").gameObject;
		kakaoButtonObject.transform.parent = parentObj.transform;
		kakaoButtonObject.transform.localScale = Vector3.one;

		m_ButtonKakao = kakaoButtonObject.GetComponent<UIButton>();

		UIButtonMessage msg = kakaoButtonObject.GetComponent<UIButtonMessage>();
		// Routes the clone's clicks to OnButton, which matches its name with the "(Clone)" suffix
		// that Instantiate adds.
		msg.target = gameObject;
		m_ButtonMail.gameObject.transform.localPosition = new Vector3(-90f, -125, 0);
		m_ButtonTwitter.gameObject.transform.localPosition = new Vector3(90f, -125, 0);
		m_ButtonKakao.gameObject.transform.localPosition = new Vector3(-90f, -295, 0);
		m_ButtonLine.gameObject.transform.localPosition = new Vector3(90f, -295, 0);
	}

	/////////////////////////////////////////////////
	// public
	/////////////////////////////////////////////////
	public void Close()
	{
		m_TweenClose.enabled = true;
		m_TweenClose.ResetToBeginning();
		m_TweenClose.PlayForward();
	}

	public void OnCloseComplete()
	{
		Destroy(gameObject);
	}

	/////////////////////////////////////////////////
	// Event
	/////////////////////////////////////////////////
	private void OnButton(GameObject buttonObj)
	{
		// Each share button posts the player's invite code through its SNS helper, passing null
		// for the other two arguments.
		switch (buttonObj.name)
		{
			case "Button Close":
				Close();
				break;

			case "Button Mail":
			{
				var mail = new SNS.SNSPostMail();
				mail.Post(Singleton<GlobalDataManager>.I.m_Player.info.inviteCode, null, null);
				break;
			}

			case "Button Line":
			{
				var line = new SNS.SNSPostLine();
				line.Post(Singleton<GlobalDataManager>.I.m_Player.info.inviteCode, null, null);
				break;
			}

			case "Button Twitter":
			{
				var twitter = new SNS.SNSPostTwitter();
				twitter.Post(Singleton<GlobalDataManager>.I.m_Player.info.inviteCode, null, null);
				break;
			}

			case "Button Kakao(Clone)":
			{
				var kakao = new SNS.SNSPostKakao();
				kakao.Post(Singleton<GlobalDataManager>.I.m_Player.info.inviteCode, null, null);
				break;
			}
		}
	}
}
