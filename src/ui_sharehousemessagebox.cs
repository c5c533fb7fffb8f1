/*
 * Shared confirmation dialog prefab with several dialog variants, one for each Type except None.
 * Open creates it under the menu, shows only the variant whose index in m_dialogs equals the Type
 * value, and stores the OK and Cancel callbacks. Callers then fill in text through SetTitle,
 * SetMessage and SetCost, each of which writes to every label in its array. Start replaces known
 * Japanese label texts in the invite variants with Korean ones. Either button destroys the dialog
 * and then runs its callback.
 */
using System;
using UnityEngine;

public class UI_ShareHouseMessageBox : MonoBehaviour {
	public enum Type {
		RandomInvite,
		PremiumInvite,
		FreeInvite,
		MessageBox,
		RenovationBuy,
		BoostInvite,
		None,
	}

	[SerializeField] protected GameObject[] m_dialogs = null;
	[SerializeField] protected UILabel[] m_titleText = null;
	[SerializeField] protected UILabel[] m_messageText = null;
	[SerializeField] protected UILabel[] m_costText = null;

	private Action m_onComplete;
	private Action m_onCancel;


	/// <summary>
	/// Unity calls Start before the object's first frame update, so this runs after Open has
	/// returned. Only labels whose name and exact current text match are changed; all other text is
	/// left as it is.
	/// </summary>
	void Start() {
		// 居残り
		var freeTrans = transform.FindChild( "invite_free" );
		if ( freeTrans!=null ) {
			var orgLabels = freeTrans.GetComponentsInChildren<UILabel>();
			for ( int i=0; i<orgLabels.Length; ++i ) {
				if ( orgLabels[i].name=="TitleLabel" ) {
					orgLabels[i].text = "이미 방문한 캐릭터 부르기";
				} else if ( orgLabels[i].name=="DescriptionLabel" ) {
					if ( orgLabels[i].text=="※現在遊びに来ているキャラクターは\r帰ってしまいます" ) { orgLabels[i].text = "※현재 놀러 온 캐릭터가 집으로 돌아갑니다."; }
					else if ( orgLabels[i].text=="※遊びに来たキャラクターは一定時間で\n帰ってしまいます" ) { orgLabels[i].text = "※놀러 온 캐릭터는 일정 시간이 지나면\n집으로 돌아갑니다."; }
					else if ( orgLabels[i].text=="※にゃいんぶっくユーザー数は増えません" ) { orgLabels[i].text = "※냥이북 유저 수는 늘지 않습니다."; }
				}
			}
		}
		// ランダム
		var randomTrans = transform.FindChild( "invite_random" );
		if ( randomTrans!=null ) {
			var orgLabels = randomTrans.GetComponentsInChildren<UILabel>();
			for ( int i=0; i<orgLabels.Length; ++i ) {
				if ( orgLabels[i].name=="TitleLabel" ) {
					orgLabels[i].text = "랜덤으로 캐릭터 부르기";
				} else if ( orgLabels[i].name=="DescriptionLabel" ) {
					if ( orgLabels[i].text=="ランダムでキャラクターを呼びます\r\nキャラクターを呼びますか？\r\n" ) { orgLabels[i].text = "랜덤으로 캐릭터를 부릅니다\r\n캐릭터를 부르시겠습니까?\r\n"; }
					else if ( orgLabels[i].text=="※現在遊びに来ているキャラクターは\r帰ってしまいます" ) { orgLabels[i].text = "※현재 놀러 온 캐릭터가 집으로 돌아갑니다."; }
					else if ( orgLabels[i].text=="※遊びに来たキャラクターは一定時間で\n帰ってしまいます" ) { orgLabels[i].text = "※놀러 온 캐릭터는 일정 시간이 지나면\n집으로 돌아갑니다."; }
				}
			}
		}
		// プレミアムガチャ
		var premiumTrans = transform.FindChild( "invite_premium" );
		if ( premiumTrans!=null ) {
			var orgLabels = premiumTrans.GetComponentsInChildren<UILabel>();
			for ( int i=0; i<orgLabels.Length; ++i ) {
				if ( orgLabels[i].name=="TitleLabel" ) {
					orgLabels[i].text = "온 적이 없는 캐릭터 부르기";
				} else if ( orgLabels[i].name=="DescriptionLabel" ) {
					if ( orgLabels[i].text=="遊びに来たことのないキャラクター\nを呼びます\r\nキャラクターを呼びますか？\r\n" ) { orgLabels[i].text = "놀러 온 적이 없는 캐릭터\n를 부릅니다\r\n캐릭터를 부르시겠습니까?\r\n"; }
					else if ( orgLabels[i].text=="※現在遊びに来ているキャラクターは\r帰ってしまいます" ) { orgLabels[i].text = "※현재 놀러 온 캐릭터가 집으로 돌아갑니다."; }
					else if ( orgLabels[i].text=="※遊びに来たキャラクターは一定時間で\n帰ってしまいます" ) { orgLabels[i].text = "※놀러 온 캐릭터는 일정 시간이 지나면\n집으로 돌아갑니다."; }
				}
			}
		}
		// ブースト招待
		var boostTrans = transform.FindChild( "invite_boost" );
		if ( boostTrans!=null ) {
			var orgLabels = boostTrans.GetComponentsInChildren<UILabel>();
			for ( int i=0; i<orgLabels.Length; ++i ) {
				if ( orgLabels[i].name=="TitleLabel" ) {
					orgLabels[i].text = "캐릭터 부르기";
				} else if ( orgLabels[i].name=="DescriptionLabel" ) {
					if ( orgLabels[i].text=="今すぐ\n使用できるようにしますか？" ) { orgLabels[i].text = "지금 바로\n사용하시겠습니까?"; }
				}
			}
		}
	}

	public void SetTitle( string title ) {
		foreach( var i in m_titleText ) {
			i.text = title;
		}
	}

	public void SetMessage( string title ) {
		foreach ( var i in m_messageText ) {
			i.text = title;
		}
	}

	/// <summary>
	/// Groups thousands with the current culture's separator, so 12345 shows as 12,345 and 0 shows
	/// as 0.
	/// </summary>
	public void SetCost( int cost ) {
		foreach ( var i in m_costText ) {
			i.text = string.Format( "{0:#,0}", cost );
		}
	}


	public static UI_ShareHouseMessageBox Open( Type type, Action onComplete = null, Action onCancel = null ) {
		var prefab = Resources.Load( "UI/Prefabs/Area/ShareHouse2/UI_ShareHouseMessageBox" );
		var go = (GameObject)GameObject.Instantiate( prefab );
		// SetParent keeps the world position by default, so the next lines reset local position
		// and scale to place the box at the menu's origin at unit scale.
		go.transform.SetParent( Singleton<OutGameManager>.I.Menu.transform );
		go.transform.localPosition = Vector3.zero;
		go.transform.localScale = Vector3.one;
		var messageBox = go.GetComponent<UI_ShareHouseMessageBox>();
		messageBox.m_onComplete = onComplete;
		messageBox.m_onCancel = onCancel;

		foreach( var i in messageBox.m_dialogs ) {
			i.SetActive( false );
		}

		// m_dialogs must follow the Type order. FreeInvite, value 2, shows m_dialogs[2], and None
		// leaves every variant hidden.
		if ( type!=Type.None ) {
			messageBox.m_dialogs[(int)type].SetActive( true );
		}

		return messageBox;
	}

	/// <summary>
	/// Destroy only takes effect at the end of the frame, so the callback runs before the object is
	/// actually removed.
	/// </summary>
	public void OnButtonOK() {
		Destroy( gameObject );
		Util.SafeInvoke( m_onComplete );
	}

	public void OnButtonCancel() {
		Destroy( gameObject );
		Util.SafeInvoke( m_onCancel );
	}
}
