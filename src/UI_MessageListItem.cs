/*
 * Fills one chat message row from a ChatInfo and grows its background sprite by the message
 * label's height. For a Talking value of 1 it also moves the card, bubble and labels to a second
 * fixed layout. UI_MessageList reads the enlarged sprite height through ChatBgSprite to stack
 * rows.
 */
using UnityEngine;
using Chat;

public class UI_MessageListItem : MonoBehaviour 
{
	# region SerializeField
	[SerializeField]
	private GameObject							m_Card						= null;
	[SerializeField]
	private UITexture							m_LeaderCard				= null;
	[SerializeField]
	private GameObject							m_ChatBg						= null;
	[SerializeField]
	private UISprite							m_ChatBgSprite				= null;
	[SerializeField]
	private GameObject							m_Date						= null;
	[SerializeField]
	private UILabel								m_TextDate					= null;
	[SerializeField]
	private GameObject							m_Level						= null;
	[SerializeField]
	private UILabel								m_TextLevel					= null;
	[SerializeField]
	private GameObject							m_Message						= null;
	[SerializeField]
	private UILabel								m_TextMessage				= null;
	[SerializeField]
	private GameObject							m_UserName					= null;
	[SerializeField]
	private UILabel								m_TextName					= null;
	# endregion
	
	#region Property
	public UISprite ChatBgSprite
	{
		get{ return m_ChatBgSprite; }
	}
	#endregion

	# region UnityMethod
	private void Start()
	{

	}

	private void Update()
	{

	}
	# endregion

	public void SetUp(ChatInfo info)
	{
		this.m_TextDate.text    = info.Date.ToString();
		// A level of 5 shows as 5.Lv.
		this.m_TextLevel.text   = info.Level.ToString() + ".Lv";
		this.m_TextMessage.text = info.Message;
		this.m_TextName.text    = info.Name;

		// Placed after the message label is filled, since the sprite growth reads that label's
		// height.
		this.SetUpSpriteLength();

		// Talking 0, or any value other than 1, keeps the prefab's own layout; only 1 applies
		// SetUpPosition.
		switch( info.Talking )
		{
			case 0 : break;
			case 1 : this.SetUpPosition();break;
		}
	}

	private void SetUpPosition()
	{
		this.m_Card.transform.localPosition = new Vector3( 230 , 118 );
		this.m_ChatBg.transform.localPosition = new Vector3( -66 , 180 );
		this.m_Date.transform.localPosition = new Vector3( 34 , 136 );
		this.m_Level.transform.localPosition = new Vector3( -110 , 136 );
		this.m_Message.transform.localPosition = new Vector3( -272 , 86 );
		this.m_UserName.transform.localPosition = new Vector3( -272 , 136 );
	}

	private void SetUpSpriteLength()
	{
		int height = this.m_TextMessage.height;

		// Adds to the current height rather than setting it, so growth accumulates. A 60 high
		// bubble with a 40 high message becomes 100, and a second call would make it 140.
		this.m_ChatBgSprite.height = this.m_ChatBgSprite.height + height;
	}
}
