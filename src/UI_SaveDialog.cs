/*
 * A save prompt with Save, Don't Save and Close buttons. Open shows the body text and plays the
 * open tween. A button press records a Result and plays the close tween, and OnCloseComplete hides
 * the object and passes that Result to the caller's handler. Awake takes the two tweens from the
 * anchor object by component order.
 */
using UnityEngine;
using System;

public class UI_SaveDialog : MonoBehaviour {

    /// <summary>
    /// None is the value between Open and a button press; each of the other three matches one of
    /// the dialog's buttons.
    /// </summary>
    public enum Result {
        None,
        Save,
        DontSave,
        Close,
    }
    [SerializeField] private GameObject m_AnchorObject = null;
    [SerializeField] private UILabel m_LabelBody = null;
    
    [SerializeField] private UISprite m_ButtonSave = null;
    [SerializeField] private UISprite m_ButtonDontSave = null;
    [SerializeField] private UISprite m_ButtonClose = null;
    private Action<Result> m_CompleteHandle = null;
    private Result m_Result = Result.None;
    private UITweener m_TweenOpen = null;
    private UITweener m_TweenClose = null;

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
        // Uses activeInHierarchy, so this is also false while a parent object is inactive.
        return gameObject.activeInHierarchy;
    }

    /// <summary>
    /// 다이얼로그 오픈.
    /// </summary>
    public void Open(string body, Action<Result> onComplete) {
        m_Result = Result.None;
        m_CompleteHandle = onComplete;
        m_LabelBody.text = body;
        gameObject.SetActive(true);
        m_TweenOpen.enabled = true;
        // Rewinding before PlayForward makes the tween replay from its start even after it
        // finished on an earlier open.
        m_TweenOpen.ResetToBeginning();
        m_TweenOpen.PlayForward();
    }
    public void OnOpenComplete() {

    }


    /// <summary>
    /// 다이얼로그 닫기.
    /// </summary>
    public void Close(Result result) {
        m_Result = result;
        m_TweenClose.enabled = true;
        m_TweenClose.ResetToBeginning();
        m_TweenClose.PlayForward();
    }
    /// <summary>
    /// 다이얼로그 닫기 완료.
    /// </summary>
    public void OnCloseComplete() {
        gameObject.SetActive(false);
        if(m_CompleteHandle != null) {
            // The handler is cleared before it runs, so a handler that calls Open again keeps the
            // new handler that Open installs.
            var temp = m_CompleteHandle;
            m_CompleteHandle = null;
            temp.Invoke(m_Result);
        }
    }

    /// <summary>
    /// 버튼 클릭
    /// </summary>
    public void OnButton(GameObject buttonObj) {
        switch(buttonObj.name) {
            // 저장후 종료.
        case "Button Save": this.Close(Result.Save); break;
            // 저장하지 않고 종료.
        case "Button DontSave": this.Close(Result.DontSave); break;
            // 종료 취소.
        case "Button Close": this.Close(Result.Close); break;
        }
    }

    private void Awake() {
        // Tween 설정.
        UITweener[] tweens = this.m_AnchorObject.gameObject.GetComponents<UITweener>();
        // Order matters: the first UITweener on the anchor is the open tween and the second the
        // close tween, and fewer than two throws here.
        m_TweenOpen = tweens[0];
        m_TweenClose = tweens[1];
    }
    private void OnComplete() {
        if(m_CompleteHandle != null) {
            m_CompleteHandle(m_Result);
        }
    }

}
