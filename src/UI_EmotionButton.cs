/*
 * Shows the localized name of one emotion on its label, chosen by the button's emotion type.
 */
using UnityEngine;

public class UI_EmotionButton : MonoBehaviour
{
	public Refer.EmotionType emotionType;

	public UILabel nameLabel;

	// Use this for initialization
	void Start ()
	{
		// The order of this table must follow the emotion type values, since the cast below
		// indexes it directly; only values 0 to 5 fit.
		Message.Common_msg[] emotionMessages = new Message.Common_msg[6]
		{
			Message.Common_msg.EMOTION_HANDWAVE,
			Message.Common_msg.EMOTION_BOWING,
			Message.Common_msg.EMOTION_BANZAI,
			
			Message.Common_msg.EMOTION_HIGHFIVE,
			Message.Common_msg.EMOTION_DOGEZA,
			Message.Common_msg.EMOTION_DISTRESS
		};
		
		nameLabel.text = Singleton<MessageManager>.I.GetMessage (emotionMessages [(int)emotionType]);
	}
	

	// Update is called once per frame
	void Update ()
	{
	
	}
}
