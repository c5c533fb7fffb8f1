/*
 * One row of a serial or invite code list. Setup fills the title, expiry and input, and the send
 * button hands the row id, the typed code and its SerialType to the callback.
 */
using UnityEngine;
using System;
using System.Globalization;

public class UI_SerialCodeListItem : MonoBehaviour
{
    public enum SerialType
    {
        Invite = 0,
        Serial,
    }

    [SerializeField] private UILabel m_TitleLabel = null;
    [SerializeField] private UILabel m_DateLabel = null;
    [SerializeField] private UIInput m_SerialInput = null;
    [SerializeField] private UIButton m_SendButton = null;
    [SerializeField] private int m_height;

    private int m_id = 0;
    private SerialType m_type;
    private Action<int, string, SerialType> m_callbackSend = null;


    public void Setup(int id, string title, string date, SerialType type, Action<int, string, SerialType> onSend)
    {
        m_SendButton.transform.FindChild("Label").GetComponent<UILabel>().text = "보내기";

        m_id = id;
        m_TitleLabel.text = title;

         

        if (!string.IsNullOrEmpty(date))
        {
          
            // The date must match this exact format or ParseExact throws; aa is the time from now
            // until that date.
            DateTime dt = DateTime.ParseExact(date, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            TimeSpan aa = new TimeSpan(dt.Ticks - System.DateTime.Now.Ticks);

            // An expiry more than 720 whole days ahead is treated as no limit and hidden; e.g. 800
            // days gives an empty label, while past or nearer dates are shown.
            if (720 < aa.Days)
                date = string.Empty;
        }

        if (string.IsNullOrEmpty(date))
        {
            m_DateLabel.text = string.Empty;
        }
        else
        {
            m_DateLabel.text = string.Format(Singleton<MessageManager>.I.GetMessage(Message.Common_msg.SYS_SERIAL_LIMITTIME), date);
        }

        m_SerialInput.value = string.Empty;
        m_type = type;
        m_callbackSend = onSend;
    }


    /// <summary>
    /// Returns the serialized value set in the inspector; nothing here measures it.
    /// </summary>
    public int Height { get { return m_height; } }

    /// <summary>
    /// 버튼 클릭
    /// </summary>
    /// <param name="buttonObj"></param>
    private void OnButton(GameObject buttonObj)
    {
        switch (buttonObj.name)
        {
            // Button names other than this one are ignored.
            case "Button (Send) Serial": if (m_callbackSend != null) m_callbackSend(m_id, m_SerialInput.value, m_type); break;
        }
    }

    public void SetInviteCode(string inviteCode)
    {
        m_SerialInput.value = inviteCode;
    }
}
