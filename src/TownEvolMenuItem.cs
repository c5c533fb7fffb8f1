/*
 * One cell of the town evolution menu for a card. Setup fills the memory counters, the status
 * block and the memory or album labels. It also picks the cell's mode from the card's next evolve
 * step, and OnClickItemCell passes that mode back along with the card. LoadCharacterIcon loads the
 * icon and mask textures for the stored card and sets up the face icon only when both have loaded.
 * m_Paths is shared between loading, unloading and cancelling, so all three act on the same
 * assets. Enabling the cell reloads the icon for the stored card, and disabling or destroying it
 * stops the load and releases the textures.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TownEvolMenuItem : MonoBehaviour
{
	//--------------------------------------------------------
	// 定数
	//--------------------------------------------------------
	public enum Mode
	{
		Memory,
		FriendEvol,
		GodEvol,
	}

	//--------------------------------------------------------
	// インスペクター調整用変数
	//--------------------------------------------------------
	[SerializeField] UITexture m_CharaTexture		= null;			// キャラテクスチャ
	[SerializeField] UISprite m_ElemSprite			= null;			// 属性（やっぱ属性に差し替えます）
	[SerializeField] UILabel m_NowMemoryLabel		= null;			// 現在の思いでNoの表示
	[SerializeField] UILabel m_MaxMemoryLabel		= null;			// 思い出エピソードの最大数(表示)
	[SerializeField] UILabel m_NextMemoryLabel		= null;			// 次の思いでNoの表示
	[SerializeField] GameObject m_MemoryRoot		= null;			// 次の「思いで」のRoot
	[SerializeField] GameObject m_GodEvolRoot		= null;			// 超進化のRoot
	[SerializeField] GameObject m_FriendEvolRoot	= null;			// 絆進化のRoot
	[SerializeField] UILabel m_FriendEvolLabel		= null;			// 絆進化のところ(仲間旅団形態or攻撃専門形態の進化)
	[SerializeField] UI_FaceIcon m_FaceIcon			= null;			// フェイスアイコン
	[SerializeField] TownEvolStatus m_Status		= null;			// ステータス
	[SerializeField] UILabel m_TitleMemoryNameLabel	= null;			// タイトルの「思い出」の表記ラベル
	[SerializeField] UILabel m_NextMemoryNameLabel	= null;			// 「次の思い出」の表記ラベル

	//--------------------------------------------------------
	// 公開メンバー変数
	//--------------------------------------------------------
	public Mode CurrentMode { get; private set; } = Mode.Memory;    // 現在の進化モード

	//--------------------------------------------------------
	// 非公開メンバー変数
	//--------------------------------------------------------
	private Coroutine m_LoadIconCoroutine = null;					// アイコン読み込みコルーチン
	/// <summary>
	/// Holds the icon path and then the mask path. UnloadTexture and StopLoadIcon read it, so it
	/// keeps the paths of the last load until they are released.
	/// </summary>
	private List< string > m_Paths		  = new List< string >();	// パス
	private CardModel.Param m_CurrentParam	 = null;				// 現在のカードパラメータ
	private Action< Mode, CardModel.Param > m_OnClickItem = null;	// アイテムクリックイベント
	private Action< CardModel.Param > m_OnClickCharacter  = null;	// キャラクタークリックイベント

	//--------------------------------------------------------
	// 公開メンバー関数
	//--------------------------------------------------------
	public void Setup( CardModel.Param param, Action< Mode, CardModel.Param > onClickItem, Action< CardModel.Param > onClickCharacter )
	{
		m_OnClickItem		= onClickItem;
		m_OnClickCharacter	= onClickCharacter;

		m_CurrentParam = param;

		// Example: if GetTalkEventNo returns 3, the current label shows 2, and the next label
		// shows 3 when the memory branch sets it.
		int nextEventNo = CardModel.GetTalkEventNo( param.talkEvents );	// 現在の思い出番号を取得
		int max = param.talkEvents.Count;								// 最大数を取得
		m_NowMemoryLabel.text = ( nextEventNo - 1 ).ToString();			// 表示は1少なく
		m_MaxMemoryLabel.text = max.ToString();

		m_Status.Setup( param ); // ステータスの設定

		// 進化系はとりあえず非表示
		m_GodEvolRoot.SetActive( false );
		m_FriendEvolRoot.SetActive( false );

		// CurrentMode is assigned in every case, so a reused cell never keeps the mode of its
		// previous card (Memory in the default branch).
		switch ( CardModel.GetNextEvolveStep( param ) ) {
		case CardModel.EvolveStep.FriendEvol:
			// 絆進化可能
			m_FriendEvolRoot.SetActive( true );
			// The solo direction gets its own message, and every other direction type uses the
			// shared message.
			if( param.FiendEvolveDirectionType == CardModel.FriendEvolDirectionType.SoloEvol ) {
				m_FriendEvolLabel.text = Singleton<MessageManager>.I.GetMessage( Message.Common_msg.TOWN_EVOLMENU_CELL_EVOL1_SOLO );	// 攻撃専門形態
			}
			else {
				m_FriendEvolLabel.text = Singleton<MessageManager>.I.GetMessage( Message.Common_msg.TOWN_EVOLMENU_CELL_EVOL1 );		// 仲間旅団形態
			}
			this.CurrentMode = Mode.FriendEvol;
			break;
		case CardModel.EvolveStep.GodEvol:
			// 超進化可能
			m_GodEvolRoot.SetActive( true );
			this.CurrentMode = Mode.GodEvol;
			break;
		default:
			// Any of the first five talk event statuses equal to 1 shows the next memory number.
			// Otherwise, a sixth status of 1 shows the god evolution root, while CurrentMode still
			// becomes Memory.
			if( param.talkEventName0Status == 1
			||	param.talkEventName1Status == 1
			||	param.talkEventName2Status == 1
			||	param.talkEventName3Status == 1
			||	param.talkEventName4Status == 1 ) {
				m_MemoryRoot.SetActive( true );
				m_NextMemoryLabel.text = nextEventNo.ToString();
			}
			else if( param.talkEventName6Status == 1 ) {
				m_GodEvolRoot.SetActive( true );
			}
			this.CurrentMode = Mode.Memory;
			break;
		}

		if( param.eventStepActionType == 1 ) {
			// アルバムなので「アルバム」という名前表記にしておく
			m_TitleMemoryNameLabel.text = Singleton<MessageManager>.I.GetMessage( Message.Common_msg.ALBUM );
			m_NextMemoryNameLabel.text	= Singleton<MessageManager>.I.GetMessage( Message.Common_msg.ALBUM );
		}
		else {
			// アルバムじゃないので「思い出」名前表記にしておく
			m_TitleMemoryNameLabel.text = Singleton<MessageManager>.I.GetMessage( Message.Common_msg.TOWN_EVOLMENU_CELL_MEMORY );
			m_NextMemoryNameLabel.text	= Singleton<MessageManager>.I.GetMessage( Message.Common_msg.TOWN_EVOLMENU_CELL_MEMORY );
		}
	}

	// アイコンテクスチャの読み込み
	public void LoadCharacterIcon()
	{
		// The handle lets StopLoadIcon tell whether a load is still running.
		m_LoadIconCoroutine = StartCoroutine( _LoadCharacterIcon( m_CurrentParam ) );
	}

	// アイコンテクスチャの読み込み
	private IEnumerator _LoadCharacterIcon( CardModel.Param param )
	{
		// Unloading happens before m_Paths is cleared, so the previous card's textures are
		// released by their own paths.
		m_CharaTexture.gameObject.SetActive( false );	// キャラテクスチャ無効化
		UnloadTexture();								// アンロード

		m_Paths.Clear();
		m_Paths.Add( param.GetImagePath( CardModel.Param.ImageKind.Icon ) );
		m_Paths.Add( param.GetIconMaskPath() );

		// アイコンテクスチャの読み込み
		bool isFinished = false;
		AssetsModel assetModel = null;
		// The textures are loaded with this component as owner, and UnloadTexture releases them
		// with the same owner.
		yield return StartCoroutine( Singleton<ResourceManager>.I.LoadAsync( m_Paths, this, ( AssetsModel assets ) => {
			isFinished	 = true;
			assetModel	 = assets;
		}));

		// The loop covers a callback that fires after LoadAsync's coroutine has ended, and reuses
		// one WaitForEndOfFrame instance for every wait.
		WaitForEndOfFrame waitEndFrame = new WaitForEndOfFrame();
		while( !isFinished ) {
			yield return waitEndFrame;
		}

		// テクスチャの読み込み失敗
		bool isSuccess = true;
		// Success needs the face icon and a result for both paths. Any failure unloads whatever
		// did load and leaves the texture hidden.
		if( m_FaceIcon == null ) {
			isSuccess = false;
		}
		else if( assetModel.results.ContainsKey( m_Paths[0] ) == false ) {
			isSuccess = false;
		}
		else if( assetModel.results.ContainsKey( m_Paths[1] ) == false ) {
			isSuccess = false;
		}

		// テクスチャの読み込みに失敗しているならアンロードしておく
		if( isSuccess == false ) {
			UnloadTexture();
			m_LoadIconCoroutine = null;
			yield break;
		}

		AssetModel img  = assetModel.results[m_Paths[0]];
		AssetModel mask = assetModel.results[m_Paths[1]];

		m_FaceIcon.Setup( img.asset as Texture2D, mask.asset as Texture2D, (int)param.cId, param.elementType );
		m_FaceIcon.SetBG(param.WeaponType);
		m_FaceIcon.SetRare( param.rarity );

		// The texture is shown only once the face icon, background and rarity are all set.
		m_CharaTexture.gameObject.SetActive( true );	// キャラテクスチャを有効化

		m_LoadIconCoroutine = null;
	}

	// テクスチャのアンロード
	private void UnloadTexture()
	{
		if( Singleton<ResourceManager>.IsValid() == false ) {
			return;
		}

		// pathがnullか要素数0ならアンロード処理しない
		if( m_Paths == null || m_Paths.Count == 0 ) {
			return;
		}

		Singleton<ResourceManager>.I.Unload( m_Paths, this );		// アンロード
	}

	// テクスチャの読み込み中止
	public void StopLoadIcon()
	{
		if( m_LoadIconCoroutine != null ) {
			// This stops every coroutine on the component, including the nested LoadAsync.
			StopAllCoroutines();						// コルーチンは止める
			m_LoadIconCoroutine = null;
		}

		if( Singleton<ResourceManager>.IsValid() == false ) {
			return;
		}

		// A download is cancelled only while ResourceManager is executing, and the request is
		// found by the hash of the whole path list.
		if( Singleton<ResourceManager>.I.m_IsExec == false ) {
			return;
		}

		// pathがnullか要素数0なら中止しない
		if( m_Paths == null || m_Paths.Count == 0 ) {
			return;
		}

		int allpyHash = ResourceManager.CalculateDownloadHash( m_Paths );
		Singleton<ResourceManager>.I.CancelExec( allpyHash );
	}

	//--------------------------------------------------------
	// コールバックイベント
	//--------------------------------------------------------
	// アイテムセルを押した
	private void OnClickItemCell( GameObject button )
	{
		if( m_OnClickItem == null ) {
			return;
		}

		// Passes the mode chosen in Setup, so the handler can tell memory, friend evolution and
		// god evolution apart without reading the card again.
		m_OnClickItem( this.CurrentMode, m_CurrentParam );
	}

	// キャラクターアイコンを押した
	private void OnClickCharacter( GameObject button )
	{
		if( m_OnClickCharacter == null ) {
			return;
		}

		m_OnClickCharacter( m_CurrentParam );
	}

	//--------------------------------------------------------
	// unity event
	//--------------------------------------------------------
	// 無効になったら
	private void OnDisable()
	{
		StopLoadIcon();
	}

	// 有効になったら
	private void OnEnable()
	{
		// 有効になったタイミングでイベントを読み込ませる
		if( m_CurrentParam != null ) {
			// Runs only after Setup has stored a card, and releases any textures from the last
			// load before loading the icon again.
			UnloadTexture();
			LoadCharacterIcon();
		}
	}

	// Destroyする時
	private void OnDestroy()
	{
		// フェイスアイコン
		if( m_FaceIcon != null ) {
			// Clears the face icon's texture references before the textures themselves are
			// unloaded below.
			m_FaceIcon.ResetCharaTexture();
			m_FaceIcon.charaTex = null;
			m_FaceIcon.maskTex  = null;
			m_FaceIcon = null;
		}

		// The load is stopped before unloading so that nothing it started can finish after the
		// textures are released.
		StopLoadIcon();
		UnloadTexture();

		m_Status = null;

		m_OnClickItem		= null;
		m_OnClickCharacter	= null;
	}
}
