/*
 * Holds the state for a server and account picker. It tracks which of three fields is being
 * chosen, a four-string close callback, and a list of saved login entries with the selected one.
 * It also keeps inspector references for the scroll list of cells and for the URL, image host and
 * user selectors.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_ServerSelectList : MonoBehaviour
{
    




    private enum SelectionType
    {
        AppHost = 0,
        ImgHost = 1,
        User = 2
    }

    private UI_ServerSelectList.SelectionType currentSelection;

    private System.Action<string, string, string, string> m_OnClose = null;
    private List<UI_ServerSelectList.LoginHistoryData> m_LoginHistoryData = new List<UI_ServerSelectList.LoginHistoryData>();
    private LoginHistoryData m_SelectData;

    /// <summary>
    /// Wraps one login history row as a string array. Each property reads a fixed index, so an
    /// array shorter than five throws IndexOutOfRangeException when a missing index is read.
    /// </summary>
    public class LoginHistoryData
    {
        // 0 : 서버
        // 1 : 아이디
        // 2 : 닉네임
        // 3 : 이메일
        // 4 : 비밀번호
        public LoginHistoryData(string[] arrData)
        {
            // The array reference is stored, not copied, so later changes to it show through the
            // properties.
            this.data = arrData;
        }

        public string[] data;
        public string strServerName
        {
            get
            {
                return data[0];
            }
        }
        public string strUserID
        {
            get
            {
                return data[1];
            }
        }
        public string strUserName
        {
            get
            {
                return data[2];
            }
        }
        public string strMail
        {
            get
            {
                return data[3];
            }
        }
        public string strPass
        {
            get
            {
                return data[4];
            }
        }

    }

    [SerializeField]
    private GameObject scrollRoot;
    [SerializeField]
    private Transform cellRoot;
    [SerializeField]
    private GameObject originalCell;
    [SerializeField]
    private UIGrid grid;

    [SerializeField]
    private GameObject changeBtn;
    [SerializeField]
    private GameObject inputObj;
    [SerializeField]
    private UILabel selectURL;
    [SerializeField]
    private GameObject selectObj;
    [SerializeField]
    private UIInput inputText;

    [SerializeField]
    private GameObject inputImgObj;
    [SerializeField]
    private UILabel selectImg;
    [SerializeField]
    private GameObject selectImgObj;
    [SerializeField]
    private UIInput inputImgText;

    [SerializeField]
    private GameObject selectUser;
    [SerializeField]
    private UILabel selectUserLavel;

    private List<GameObject> cellList = new List<GameObject>();
}
