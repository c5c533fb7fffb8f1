/*
 * Builds a vertical chat log from a ChatModel. For each ChatInfo it instantiates a message item
 * prefab under the parent object and fills it. It then places the item below the stored item
 * before it, using the background sprite heights kept in a list parallel to the item list.
 */
using System.Collections.Generic;
using UnityEngine;
using Chat;

public class UI_MessageList : MonoBehaviour
{
	# region SerializeField
	[SerializeField]
	private GameObject							m_MessageListItemParent						= null;
	# endregion
	
	# region Field
	private List< int > m_height         = new List<int>();
	private List<GameObject> m_MessageList = new List<GameObject>();
	# endregion
	# region UnityMethod
	private void Start()
	{

	}
	
	private void Update()
	{

	}
	# endregion

	public void MessageListItemCreate(ChatModel chatModel)
	{
		// A missing param or chatInfo is replaced with an empty one, so a model without messages
		// creates nothing instead of failing.
		if( chatModel.param == null )			chatModel.param           = new ChatModel.Param();
		if( chatModel.param.chatInfo == null )	chatModel.param.chatInfo  = new List<ChatInfo>();

		for(int i=0 ; i<chatModel.param.chatInfo.Count ; i++)
		{
			GameObject go         = GameObject.Instantiate(Resources.Load("UI/Prefabs/UI_MessageListItem")) as GameObject;
			go.transform.parent   = this.m_MessageListItemParent.transform;
			go.name               = i.ToString();						go.transform.localScale    = Vector3.one;						go.transform.localPosition = Vector3.zero;
			this.m_MessageList.Add( go );

			UI_MessageListItem item = go.GetComponent<UI_MessageListItem>();
			item.SetUp(chatModel.param.chatInfo[i]);

			// Read after SetUp, because SetUp enlarges the background sprite by the message text
			// height.
			int height              = item.ChatBgSprite.height;
			this.m_height.Add( height );

			if( i != 0 )
			{
				// Each item is placed at the y of the stored item at index i-1 minus that item's
				// height. If the first item sits at y 0 with height 100, the second goes to -100;
				// a second height of 80 puts the third at -180.
				go.transform.localPosition  += new Vector3( 0 , -m_height[i-1] + m_MessageList[i-1].transform.localPosition.y , 0 );
			}
		}
	}
}
