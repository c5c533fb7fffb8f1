/*
 * A message dialog with a title, a body text collider and an OK button. Open fills the labels,
 * sizes the text collider to the body and plays the open tween. OK calls Close, which disables the
 * button and plays the close tween, and OnCloseComplete hides the object and runs the stored
 * handler once. Opening while already visible chains the new content onto that handler, so it
 * appears after the close finishes.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class UI_ScrollDialogKr : MonoBehaviour {

    [SerializeField] private GameObject m_AnchorObject = null;
    [SerializeField] private UISprite m_SpriteBG = null;
    [SerializeField] private UISprite m_SpriteTitleBG = null;
    [SerializeField] private UILabel m_LabelBody = null;
    [SerializeField] private UILabel m_LabelTitle = null;
    [SerializeField] private UIButton m_ButtonOK = null;
    [SerializeField] private BoxCollider m_TextCollider = null;
    private UITweener m_TweenOpen = null;
    private UITweener m_TweenClose = null;
    /// <summary>
    /// Public and multicast: Open may append a reopen action to it, which then runs after any
    /// handler already stored.
    /// </summary>
    public Action m_CompleteHandle = null;
    private EventDelegate onCompleteOpen;

    public UILabel LabelBody
    {
        get
        {
            return this.m_LabelBody;
        }
    }

    public UITweener TweenClose
    {
        get
        {
            return m_TweenClose;
        }
    }

    private void Awake() {
        // Tween 설정.
        UITweener[] tweens = this.m_AnchorObject.gameObject.GetComponents<UITweener>();
        m_TweenOpen = tweens[0];
        m_TweenClose = tweens[1];
        // Binds to RefleshDrawCalls by method name; Open adds this delegate to the open tween's
        // finish list.
        onCompleteOpen = new EventDelegate(this, "RefleshDrawCalls");
    }

    /// <summary>
    /// 초기화.
    /// </summary>
    public void Init() {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// 다이얼로그의 활성화 여부.
    /// </summary>
    public bool IsEnable() {
        return gameObject.activeInHierarchy;
    }

    public void Open(string title, string body, Action onComplete = null) {

        Action OpenDlg = () => {
            this.m_CompleteHandle = onComplete;
            this.m_LabelBody.text = body;
            this.m_SpriteTitleBG.gameObject.SetActive(false);
            this.m_LabelTitle.text = title;
            this.m_SpriteTitleBG.gameObject.SetActive(!string.IsNullOrEmpty(this.m_LabelTitle.text));

            gameObject.SetActive(true);
            // Close disabled the OK button, so it is switched back on at each open.
            this.m_ButtonOK.collider.enabled = true;
            this.m_ButtonOK.isEnabled = true;
            this.m_ButtonOK.gameObject.SetActive(true);
            // The absolute bottom edge of the label's drawn area serves as its height; e.g. a
            // bottom at -300 gives size.y 300 and center.y -150, so the collider spans 0 down to
            // -300.
            float height = Mathf.Abs(this.m_LabelBody.drawingDimensions.y);
            m_TextCollider.size = new Vector3(m_TextCollider.size.x, height, m_TextCollider.size.z);
            m_TextCollider.center = new Vector3(m_TextCollider.center.x, (height/2.0f)*-1, m_TextCollider.center.z);

            m_TweenOpen.enabled = true;
            m_TweenOpen.ResetToBeginning();
            m_TweenOpen.PlayForward();

            // Open can run many times, so the finish callback is added only once.
            if (!m_TweenOpen.onFinished.Contains(onCompleteOpen)) {
                m_TweenOpen.onFinished.Add(onCompleteOpen);
            }
        };

        // When already open, the current dialog is closed first and any iTween named dialog on the
        // anchor is stopped and completed. The old handler then runs before OpenDlg, which shows
        // the new content.
        if (IsEnable()) {
            this.Close();
            iTween.StopAndCompleteByName(m_AnchorObject.gameObject, "dialog");
            m_CompleteHandle += OpenDlg;
        } else {
            OpenDlg();
        }
 
    }

    IEnumerator CloseDialog() {
        yield return new WaitForSeconds(2.0f);
        this.Close();
        iTween.StopAndCompleteByName(m_AnchorObject.gameObject, "dialog");
    }

    private void RefleshDrawCalls() {
        // Collects each distinct panel that draws at least one child widget, then makes each one
        // update, mark itself dirty and rebuild.
        List<UIPanel> drawedPanels = new List<UIPanel>();
        foreach (UIWidget widget in GetComponentsInChildren<UIWidget>()) {
            if (widget.drawCall == null) {
                continue;
            }
            if (!drawedPanels.Contains(widget.drawCall.panel)) {
                drawedPanels.Add(widget.drawCall.panel);
            }
        }

        foreach (UIPanel panel in drawedPanels) {
            panel.Update();
            panel.SetDirty();
            panel.Refresh();
        }
    }

    public void OnOpenComplete() {
        
    }

    public void Close() {
        // The button stays disabled during the close tween so it cannot trigger Close again.
        this.m_ButtonOK.collider.enabled = false;
        this.m_ButtonOK.isEnabled = false;
        this.m_TweenClose.enabled = true;
        this.m_TweenClose.ResetToBeginning();
        this.m_TweenClose.PlayForward();
    }
    public void OnCloseComplete() {
        gameObject.SetActive(false);
        if(this.m_CompleteHandle != null) {
            // Cleared before invoking, so an OpenDlg queued in the handler can install its own
            // onComplete without that being wiped.
            var temp = this.m_CompleteHandle;
            m_CompleteHandle = null;
            temp.Invoke();
        }
    }

    /// <summary>
    /// 버튼 클릭
    /// </summary>
    public void OnButton(GameObject buttonObj) {
        switch(buttonObj.name) {
        case "Button OK": this.Close(); break;
        }
    }
}
