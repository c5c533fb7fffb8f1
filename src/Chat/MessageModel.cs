/*
 * Holds two chat payloads: MessageModel's result carries a maximum page number and a list of
 * MessageInfo entries, while Chat.ChatModel's param wraps a list of ChatInfo rows. None of these
 * types has methods; they only hold data.
 */
using UnityEngine;
using System.Collections.Generic;

//--------------------------------------------
// メッセージ取得
//--------------------------------------------
public class MessageModel : BaseModel
{
    /// <summary>
    /// Created up front, so result and its list are non-null before any data is assigned.
    /// </summary>
    public Param result = new Param();

    [System.Serializable]
    public class Param
    {
        public int pageNumMax;

        public List<MessageInfo> messageInfoList = new List<MessageInfo>();
    }
}

/// <summary>
/// メッセージ情報
/// </summary>
public class MessageInfo
{
    public int userId;
    public string name;
    public int level;
    public string message;
    public string createdAt;
}

namespace Chat{
//--------------------------------------------
// チャット用
//--------------------------------------------
public class ChatModel : BaseModel
{
    /// <summary>
    /// Unlike MessageModel.result, param starts null.
    /// </summary>
    public Param param;

    //チャット情報
    public class Param
    {
        public List<ChatInfo> chatInfo;
    }
}

//チャットキャラ
[System.Serializable]
public class ChatInfo
{
    public int LeaderChara;//リーダーキャラ
    public string Name;//ユーザー名
    public string Message;
    public int Level;//ユーザーレベル
    public int Date;//送信時間
    public int Talking;
}

}//namespace Chat
