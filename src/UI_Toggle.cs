/*
 * Two-state toggle that shows onObj when valid and offObj otherwise. It raises onChangeValid with
 * its Index whenever it becomes valid, and passes the new state from each click to the delegate
 * set by SetDelegate.
 */
using UnityEngine;
using System;

public class UI_Toggle : MonoBehaviour {

    public event Action<int> onChangeValid;

    [SerializeField]
    private GameObject onObj;
    [SerializeField]
    private GameObject offObj;
    [SerializeField]
    private bool isValid = true;
    public bool IsValid {
        get {
            return isValid;
        }
        set {
            isValid = value;
            SetValid(isValid);
        }
    }

    private Action<bool> m_onComplete;

    /// <summary>
    /// Changes only the visuals and raises the event; the stored flag changes only through IsValid.
    /// Turning the toggle off raises no event.
    /// </summary>
    public void SetValid( bool isValid ) {
        onObj.SetActive( isValid );
        offObj.SetActive( !isValid );
        if( isValid ) {
            // 有効かイベントを発行する
            Util.SafeInvoke(onChangeValid, Index);
        }
    }

    public void OnButton( GameObject obj ) {
        IsValid = !isValid;       
        if ( m_onComplete != null ) {
            m_onComplete(IsValid);
        }
    }

    public void SetDelegate(Action<bool> onComplete) {
        m_onComplete = onComplete;

    }

    public int Index {
        get;
        set;

    }
}
