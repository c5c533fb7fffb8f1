/*
 * A list row for one hosted network game session. Open shows the game name, player count and
 * comment, and any button message on the row reports the row itself to the click handler.
 */
using UnityEngine;
using System;

public class UI_SessionListItem : MonoBehaviour
{
    [SerializeField]
    private UIButtonMessage m_Button;
    [SerializeField]
    private UILabel m_TextGameName;
    [SerializeField]
    private UILabel m_TextMemberNum;
    [SerializeField]
    private UILabel m_TextComment;

    public HostData m_Session;
    private Action<UI_SessionListItem> m_OnClick = null;

    //-------------------------------------------------------------------------
    //  Method.
    //-------------------------------------------------------------------------
    public void Open( GameObject target , int index , HostData session , Action<UI_SessionListItem> onClick )
    {
        this.m_Session = session;
        this.m_OnClick = onClick;

        this.m_TextGameName.text = this.m_Session.gameName;
        // Shown as connected over limit, e.g. 3 players of 8 gives 3/8.
        this.m_TextMemberNum.text = string.Format( "{0}/{1}" , this.m_Session.connectedPlayers , this.m_Session.playerLimit );
        this.m_TextComment.text = this.m_Session.comment;
    }


    //-------------------------------------------------------------------------
    //  Event.
    //-------------------------------------------------------------------------
    public void OnButton( GameObject buttonObj )
    {
        // Open must run first, since the handler is invoked without a null check and can read
        // m_Session from the passed row.
        m_OnClick( this );
    }
}
