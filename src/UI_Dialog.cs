/*
 * Modal message dialog with OK, Yes/No or Cancel buttons, an optional title and an optional help
 * link. Open fills the body and title, sizes the body, picks the buttons and plays the open tween.
 * A button press calls Close, which records the result and plays the close tween; OnCloseComplete
 * then hides the dialog and passes that result to the stored handler once. Opening while a dialog
 * is already open first closes it with No and queues the new content until that close completes.
 * The open and close tweens are the first two UITweener components on the anchor object.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class UI_Dialog : MonoBehaviour
{
	[SerializeField] protected GameObject m_AnchorObject;
	[SerializeField] protected UISprite m_SpriteBG;
	[SerializeField] protected UISprite m_SpriteTitleBG;
	[SerializeField] protected UILabel m_LabelBody;
	[SerializeField] protected UILabel m_LabelBodyEnc;
	[SerializeField] protected UILabel m_LabelTitle;
	[SerializeField] protected UIButton m_ButtonOK;
	[SerializeField] protected UIButton m_ButtonYes;
	[SerializeField] protected UIButton m_ButtonNo;

	[SerializeField] protected GameObject m_HelpButtonRoot;
	[SerializeField] private UILabel m_HelpButtonLabel;
	[SerializeField] private GameObject m_BackCollider;
	[SerializeField] private UIButton m_Cancel;
	
	public UILabel LabelBody {
		get { return m_LabelBody; }
	}
	
	public UILabel LabelBodyEnc {
		get { return m_LabelBodyEnc; }
	}

	/// <summary>
	/// Body height beyond which both body labels shrink their content.
	/// </summary>
	protected virtual int UI_DIALOG_HEIGHT_MAX {
		get { return 800; }
	}

	private UILabel.Overflow labelBodyOverflowDefault;
	private UILabel.Overflow labelBodyEncOverflowDefault;

	protected UITweener m_TweenOpen;
	protected UITweener m_TweenClose;

	// 終了ハンドリング
	public System.Action<Dialog.Result> m_CompleteHandle; // 引数はResult型
	protected Dialog.Result m_Result;
	protected EventDelegate onCompleteOpen;

	protected string m_HelpURL = string.Empty;
	
	void Awake()
	{
		// Component order matters: index 0 must be the open tween and index 1 the close tween.
		UITweener[] tweeners = m_AnchorObject.gameObject.GetComponents<UITweener>();
		m_TweenOpen = tweeners[0];
		m_TweenClose = tweeners[1];
		
		// The inspector's overflow settings are saved so each Open can undo the ShrinkContent
		// applied to a tall body.
		labelBodyOverflowDefault = LabelBody.overflowMethod;
		labelBodyEncOverflowDefault = LabelBodyEnc.overflowMethod;
		// The delegate names RefleshDrawCalls as a string, so renaming that method breaks it.
		onCompleteOpen = new EventDelegate(this, "RefleshDrawCalls");
	}
	
	public UITweener TweenClose {
		get { return m_TweenClose; }
	}
	
	public void Init()
	{
		// 非アクティブにしておく
		gameObject.SetActive(false);
	}

	public bool IsEnable()
	{
		return gameObject.activeInHierarchy;
	}

	public void OpenWithHelp( Dialog.Type type, string body, string helpLabel, string helpUrl, System.Action<Dialog.Result> onComplete = null, bool isEncoding = false )
	{
		// Without the help button parts, no dialog opens; onComplete, if given, receives None
		// straight away.
		if( m_HelpButtonRoot == null || m_HelpButtonLabel == null )
		{
			if( onComplete != null )
			{
				onComplete( Dialog.Result.None );
			}
			return;
		}
		
		// ダイアログ開く
		Open( type, body, onComplete, isEncoding );
		
		//ヘルプ開くためのボタン文言を設定
		m_HelpButtonRoot.SetActive( true );
		// The help label and URL are written after Open because Open clears them and hides the
		// help button.
		m_HelpButtonLabel.text = helpLabel;
		m_HelpURL = helpUrl;
	}

	public virtual void Open(Dialog.Type type, string body, System.Action<Dialog.Result> onComplete = null, bool isEncoding = false)
	{
		// An empty title also hides the title background.
		Open(type, body, string.Empty, onComplete, isEncoding);
	}

	public virtual void  Open (Dialog.Type type, string body, string title, System.Action<Dialog.Result> onComplete = null, bool isEncoding = false)
	{
		SetupDialogState ();

		if( m_HelpButtonRoot != null )
		{
			m_HelpButtonRoot.SetActive( false );
		}
		if( m_HelpButtonLabel != null )
		{
			m_HelpButtonLabel.text = string.Empty;
		}
		
		m_HelpURL = string.Empty;

		if( Singleton<NotificationManager>.IsValid() )
		{
			Singleton<NotificationManager>.I.Close( string.Empty );
		}

		// Runs at once when no dialog is showing, or otherwise after the current dialog's close
		// completes; its argument is ignored.
		Action<Dialog.Result> action = ( Dialog.Result ret ) => {

			// 終了ハンドリング
			m_CompleteHandle = onComplete;

			// setup message
			LabelBody.overflowMethod = labelBodyOverflowDefault;
			LabelBodyEnc.overflowMethod = labelBodyEncOverflowDefault;
			if ( !isEncoding )
			{
				LabelBody.text = body;
				LabelBodyEnc.text = string.Empty;
			}
			else
			{
				LabelBody.text = string.Empty;
				LabelBodyEnc.text = body;
				// Pads LabelBody with one blank line per line of the encoded text: "a\nb" splits
				// into 2 parts, giving two " \n" lines.
				int lineCount = LabelBodyEnc.text.Split(new char[]{'\n'}).Length;
				for (int i = 0; i < lineCount; i++)
				{
					LabelBody.text += " \n";
				}
			}
			LabelBody.enabled = !isEncoding;
			LabelBodyEnc.enabled = isEncoding;

			// サイズ調整
			LabelBody.CalculateBounds();
			LabelBodyEnc.CalculateBounds();
			// If either label is taller than the limit, both switch to ShrinkContent and are
			// clamped to it; for example, a 950-high body becomes 800.
			if (LabelBody.height > UI_DIALOG_HEIGHT_MAX || LabelBodyEnc.height > UI_DIALOG_HEIGHT_MAX)
			{
				LabelBody.overflowMethod = UILabel.Overflow.ShrinkContent;
				LabelBodyEnc.overflowMethod = UILabel.Overflow.ShrinkContent;
				LabelBody.height = UI_DIALOG_HEIGHT_MAX;
				LabelBodyEnc.height = UI_DIALOG_HEIGHT_MAX;
			}
			PostSetupBodySize(isEncoding);

			/*** ↑↑↑↑↑↑↑ PRESET END  ↑↑↑↑↑↑↑***/

			m_LabelTitle.text = title;

			m_SpriteTitleBG.gameObject.SetActive( !string.IsNullOrEmpty(title) );

			gameObject.SetActive(true);

			SetupButtons(type);

			// アニメーション開始
			m_TweenOpen.enabled = true;
			m_TweenOpen.ResetToBeginning();
			m_TweenOpen.PlayForward();
			// Added only once, so repeated opens do not stack RefleshDrawCalls calls on the tween.
			if (!m_TweenOpen.onFinished.Contains(onCompleteOpen))
			{
				m_TweenOpen.onFinished.Add(onCompleteOpen);
			}
		};

		if( IsEnable() ) {
			// The old dialog's handler gets No first; because OnCloseComplete calls the combined
			// delegate, action then runs and installs the new onComplete.
			Close( Dialog.Result.No );
			iTween.StopAndCompleteByName( m_AnchorObject.gameObject, "dialog" );

			m_CompleteHandle += action;
		} else {
			action.Invoke(Dialog.Result.None);
		}

	}

	protected virtual void SetupDialogState() {}
	protected virtual void PostSetupBodySize(bool isEncoding) {}

	protected virtual void SetupButtons(Dialog.Type type) {
		// Close disabled these buttons, so each open re-enables them before choosing which ones
		// are visible.
		m_ButtonOK.collider.enabled = m_ButtonOK.isEnabled = true;
		m_ButtonYes.collider.enabled = m_ButtonYes.isEnabled = true;
		m_ButtonNo.collider.enabled = m_ButtonNo.isEnabled = true;
		switch (type)
		{
		case Dialog.Type.YesNo:
			m_ButtonOK.gameObject.SetActive(false);
			m_ButtonYes.gameObject.SetActive(true);
			m_ButtonNo.gameObject.SetActive(true);
			if (m_Cancel != null)
			{
				m_Cancel.gameObject.SetActive(false);
			}
			break;

		case Dialog.Type.Cancel:
			m_ButtonOK.gameObject.SetActive(false);
			m_ButtonYes.gameObject.SetActive(false);
			m_ButtonNo.gameObject.SetActive(false);
			if (m_Cancel != null)
			{
				m_Cancel.gameObject.SetActive(true);
			}
			break;

		default:
			m_ButtonOK.gameObject.SetActive(true);
			m_ButtonYes.gameObject.SetActive(false);
			m_ButtonNo.gameObject.SetActive(false);
			if (m_Cancel != null)
			{
				m_Cancel.gameObject.SetActive(false);
			}
			break;
		}		
	}

    void RefleshDrawCalls()
    {
		// Collects each distinct panel that draws one of this dialog's widgets, skipping widgets
		// without a draw call, then forces every such panel to update and refresh.
		List<UIPanel> panels = new List<UIPanel>();
		UIWidget[] widgets = GetComponentsInChildren<UIWidget>();
		foreach (UIWidget widget in widgets)
		{
			if (widget.drawCall == null)
			{
				continue;
			}
			if (!panels.Contains(widget.drawCall.panel))
			{
				panels.Add(widget.drawCall.panel);
			}
		}

		foreach (UIPanel panel in panels)
		{
			panel.Update();
			panel.SetDirty();
			panel.Refresh();
		}
	}

    public void OnOpenComplete()
	{
	}

	public virtual void Close(Dialog.Result result)
	{
		m_Result = result;
		
		// The buttons are disabled at once, so further presses cannot call Close again while the
		// close tween plays.
		m_ButtonOK.collider.enabled = m_ButtonOK.isEnabled = false;
		m_ButtonYes.collider.enabled = m_ButtonYes.isEnabled = false;
		m_ButtonNo.collider.enabled = m_ButtonNo.isEnabled = false;

		// 終了アニメーション
		m_TweenClose.enabled = true;
		m_TweenClose.ResetToBeginning();
		m_TweenClose.PlayForward();
	}
	
	public void OnCloseComplete()
	{
		// The object is deactivated before the handler runs, so a handler that opens a new dialog
		// takes the direct path in Open rather than being queued.
		gameObject.SetActive(false);
		
		// 終了ハンドルを叩く
		if (m_CompleteHandle != null)
		{
			// The handler is copied and cleared first, so a new onComplete installed by a handler
			// that reopens the dialog is not erased.
			System.Action<Dialog.Result> handle = m_CompleteHandle;
			m_CompleteHandle = null;
			handle(m_Result);
		}
	}

	/*
	 * Event Function
	 */
	public virtual void OnButton(GameObject buttonObj)
	{
		// Dispatch is by the button GameObject's name: OK, Yes and Cancel all give Yes, No gives
		// No, and Help opens the link without closing the dialog.
		switch (buttonObj.name)
		{
		case "Button OK":
			Close(Dialog.Result.Yes);
			break;

		case "Button Yes":
			Close(Dialog.Result.Yes);
			break;
			
		case "Button No":
			Close(Dialog.Result.No);
			break;

		case "Button Help":
			OpenHelp();
			break;

		case "Button Cancel":
			//modal上のボタンChecked
			Close(Dialog.Result.Yes);
			break;
		}
	}
	
	private void OpenHelp()
	{
		// With no URL, Help does nothing; otherwise the back collider is hidden while the help
		// notification is open and restored in its callback.
		if( ! string.IsNullOrEmpty( m_HelpURL ) )
		{
			if( m_BackCollider != null )
			{
				m_BackCollider.SetActive( false );
			}
			Singleton<NotificationManager>.I.Open( m_HelpURL, delegate(string s) {
				if( m_BackCollider != null )
				{
					m_BackCollider.SetActive( true );
				}
			}
			);
		}
	}
}
