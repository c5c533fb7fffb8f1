/*
 * Handles the room comment panel. SetUp sets the text, stores the edit callback, shows the edit
 * button only for the host and always shows the change button. ChangeComment replaces the text,
 * SetShow toggles the background sprite's object, and OnEditComment runs the stored callback.
 */
using UnityEngine;

using Message;

namespace CoopPortal
{
public class RoomMessageKr : MonoBehaviour
{
    [SerializeField] UISprite spriteBg = null;
    [SerializeField] UILabel comment   = null;
    [SerializeField] GameObject editButtonObj   = null;
    public GameObject changeButtonObj = null;

    System.Action OnEdit = null;

    /// <summary>
    /// 外部からの設定
    /// </summary>
    /// <param name="text">表示テキスト</param>
    /// <param name="isHost">ホストかどうか</param>
    /// <param name="onEdit">編集コールバック</param>
    public void SetUp(string text, bool isHost = false, System.Action onEdit = null)
    {
        // An empty string keeps the label's current text; null is not equal to string.Empty and is
        // assigned.
        if (text != string.Empty)
        {
            comment.text = text;
        }

        this.OnEdit = onEdit;

        editButtonObj.gameObject.SetActive(isHost);
        changeButtonObj.gameObject.SetActive(true);
    }

    /// <summary>
    /// コメントを更新
    /// </summary>
    /// <param name="text"></param>
    public void ChangeComment( string text )
    {
        // Null, empty or unchanged text leaves the label untouched.
        if (!string.IsNullOrEmpty( text ) && comment.text != text)
        {
            comment.text = text;
        }
    }

    /// <summary>
    /// コメント&リーダースキルコントローラーの切り替え
    /// </summary>
    /// <param name="isShow"></param>
    public void SetShow( bool isShow )
    {
        spriteBg.gameObject.SetActive( isShow );
    }

    /// <summary>
    /// コメント編集ボタン押下コールバック
    /// </summary>
    public void OnEditComment()
    {
        if (null != OnEdit)
        {
            OnEdit.Invoke();
        }
    }
}
}
