/*
 * Shows a single image in a popup with one OK button, playing open and close tweens taken from the
 * anchor object. Open shows the dialog and plays the open tween, whose finish refreshes the panels
 * of all child widgets. Close records the result, disables OK and plays the close tween.
 * OnCloseComplete hides the dialog and fires the stored handler once with that result. Opening
 * while already visible closes first and queues the reopen behind the pending handler.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Security;
using System.Runtime;
using System.Xml.Serialization;

public class UI_ImageDialog : MonoBehaviour {

	[SerializeField] private GameObject	m_AnchorObject;			//全体を覆っているコライダー
	[SerializeField] private UISprite	m_SpriteBG;				//s_PopupBG
	[SerializeField] private UIButton	m_ButtonOK;				//s_BtnDialog01(OK)
	[SerializeField] private UITexture	m_TextureImage;			//画像

	private UITweener 					m_TweenOpen;
	private UITweener					m_TweenClose;

	public UITweener					TweenClose {
		get { return m_TweenClose;}
	}

	public Action<Dialog.Result>		m_CompleteHandle;
	
	public void OnButton(GameObject buttonObj)
	{	
		string name = buttonObj.name;
		if (name == "Button OK") { Close (Dialog.Result.Yes); }
	}
	
	void Awake ()
	{	
		// Relies on component order: the first UITweener is the open tween and the second the
		// close tween, so the anchor needs at least two.
		UITweener[] tweenObject = m_AnchorObject.gameObject.GetComponents<UITweener> ();		//m_AnchorObjectにアタッチされているアニメのみ取得する
		m_TweenOpen = tweenObject [0];
		m_TweenClose = tweenObject [1];
		
		onCompleteOpen = new EventDelegate	(this,"RefleshDrawCalls");
	}

	Dialog.Result						m_Result;							//YesNo結果
	EventDelegate 						onCompleteOpen;

	/// <summary>
	/// Init leaves the dialog hidden; Open must be called to show it.
	/// </summary>
	public void Init(Texture2D texture)
	{
		m_TextureImage.mainTexture = texture;
		gameObject.SetActive(false);
	}
	
	public bool IsEnable()
	{
		return this.gameObject.activeInHierarchy;
	}
	
	public void Open (Action<Dialog.Result> onComplete=null)
	{	
		Action<Dialog.Result> preComplete = (ret) => {
			m_CompleteHandle = onComplete;
			this.gameObject.SetActive(true);
			m_ButtonOK.collider.enabled = true;
			m_ButtonOK.isEnabled = true;
			m_TweenOpen.enabled = true; 										//FacelitateUICamera側で矩形判定を行っているため必要となる
			m_TweenOpen.ResetToBeginning ();
			m_TweenOpen.PlayForward ();
			
			if (m_TweenOpen.onFinished.Contains (onCompleteOpen) == false) {	//コールバック重複登録防止
				m_TweenOpen.onFinished.Add (onCompleteOpen);
			}
		};
		
		// OnCloseComplete copies and clears m_CompleteHandle before calling it, so the old handler
		// gets No first and then preComplete installs the new handler and reopens.
		if (IsEnable()) {
			Close(Dialog.Result.No);
			iTween.StopAndCompleteByName(m_AnchorObject.gameObject, "dialog");
			m_CompleteHandle += preComplete;
		}
		else {
			preComplete(Dialog.Result.None);
		}
	}
	
	private void RefleshDrawCalls()
	{
		// Each distinct panel is collected once from child widgets that already have a draw call,
		// then forced to rebuild so the image shows at once after opening.
		List<UIPanel>	drawCalls = new List<UIPanel>();
		UIWidget[] 		widgets = this.GetComponentsInChildren<UIWidget>();

		foreach (UIWidget iWidget in widgets) {
			if (iWidget.drawCall == null) continue;
			if (drawCalls.Contains(iWidget.drawCall.panel) == false) {
				drawCalls.Add(iWidget.drawCall.panel);
			}
		}
		
		foreach (UIPanel panel in drawCalls) {
			panel.Update(); 			//描画優先順位
			panel.SetDirty();			//全体を最新の状態に更新してもらう
			panel.Refresh(); 			//全体を最新の状態に更新してもらう（すぐに反映させるように）
		}
	}

	public void OnOpenComplete()
	{}
	
	public void Close(Dialog.Result result)
	{		
		m_Result = result;
		m_ButtonOK.collider.enabled = false;
		m_ButtonOK.isEnabled = false;
		m_TweenClose.enabled = true;
		m_TweenClose.ResetToBeginning();
		m_TweenClose.PlayForward();
	}
	
	public void OnCloseComplete()
	{	
		this.gameObject.SetActive(false);
		
		// Clearing before the call lets the handler open the dialog again without its new handler
		// being wiped afterwards.
		if (m_CompleteHandle != null) {
			Action<Dialog.Result> cb = m_CompleteHandle;
			m_CompleteHandle = null;
			cb(m_Result);
		}
	}
}
