/*
 * Holds the coop room's data types and a set of room-level operations on the shared CoopManager
 * singleton. ClientInfo carries each participant's profile and equipment, and rebuilds unit
 * parameters by looking up cards, weapons, accessories and fragments in its own arrays. SlotInfo
 * ties a room slot to such a client. Packet helpers build confirm, status and suspend/resume
 * packets and hand them to SendRoomPacketBroadcast or SendRoomPacketTo. Other methods read lobby
 * state (host check, slot lookup, publish info), clear the player's own invite code, and push
 * comment or character-change updates to the server through NetworkManager coroutines.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using App;
using Coop_Model;

public partial class CoopManager : Singleton<CoopManager>
{
	// 個人情報
	public class ClientInfo
	{
		public bool isOwner = false;					// ルームオーナーかどうか
		public string accessId = string.Empty;			// 受信したパケットのfrom_user_id
		public int userId = 0;							// userId
		public int slotIndex = -1;						// スロット番号
		public ClientStatus status = ClientStatus.NONE;	// ロビー上での自分のステータス
		public string userName = string.Empty;			// ユーザー名
		public int level = 1;							// レベル
		public int bpLevel = 0;							// ブランドポイントレベル
		public string bpName = string.Empty;			// ブランドポイント報酬名
		public RoomModel.Equipment equipment;			// 現在の装備
		public CardModel.Param card = null;				// カードの詳細パラメータ
		public  WeaponModel.Param weapon = null;		// 武器の詳細パラメータ
		public List<AccessoryModel.Param> equippedAccessories = null;	// アクセサリー情報 ジュウジン対応でリストに変更
		public UnitExBoardModel exboard = new UnitExBoardModel();	// 装着しているバトルコア情報
		public EmblemModel.Info emblem = null;		// エンブレム情報
		public bool isFollowing = false;			// フォローしているかどうか
		public bool isFollower = false;				// フォローされているかどうか
		public bool isMutualFollow = false;			// お互いフォローしているかどうか
		public Coop_Model_ClientEditStatus.StatusType editStatus = 0;	// チャーハウススタータス

		// チャレンジマッチ用
		public int continueCount = 0;								// チャレンジマッチでコンテニュー済みの回数
		/// <summary>
		/// Party arrays for challenge and party matches: equipments drives UnitParams, while cards,
		/// weapons, accessories and fragments are pools it searches by id.
		/// </summary>
		public RoomModel.Equipment[] equipments;		// 各ユニットに装備している装備セット
		public CardModel.Param[] cards = null;			// 装備しているユニットのカードのパラメータ
		public WeaponModel.Param[] weapons = null;		// 装備している武器のパラメータ
		public AccessoryModel.Param[] accessories = null;	// 装備しているアクセサリー ジュウジン対応でリスト化

		public string message = string.Empty;	// チャットメッセージ

		public ExBoardModel.Param[] fragments  = null;		//欠片

		public int resonanceEffectId = -1;
		public string resonanceSEName = string.Empty;

		// ユニットのパラメータ
		public UnitModel.Param UnitParam {
			get {
				// Builds one unit from the single equipment plus the card, weapon, accessory list
				// and exboard already stored on this client; unlike UnitParams it does no id
				// lookups.
				RoomModel.Equipment equip = equipment;
				UnitModel.Param param = new UnitModel.Param {
					ueId = equip.eid,
					ucId = equip.ucid,
					uwId = equip.uwid,
				};
				param.SetUaIds(equip.CreateUaIdArray());
				param.Card = card;
				param.Weapon = weapon;
				param.Accessories = equippedAccessories;
				param.ExBoard = exboard;
				return param;
			}
		}
		// チャレンジマッチ、パーティ戦向け全パーティ分のユニットパラメータ
		public UnitModel.Param[] UnitParams {
			get {
				// One param per equipment set, in the same order; an empty equipments array gives
				// an empty result.
				UnitModel.Param[] retParams = new UnitModel.Param[equipments.Length];
				for (int i = 0; i < retParams.Length; i++) {
					RoomModel.Equipment equip = equipments[i];
					UnitModel.Param param = new UnitModel.Param {
							ueId = equip.eid,
							ucId = equip.ucid,
							uwId = equip.uwid,
					};
					param.SetUaIds(equip.CreateUaIdArray());
					param.Card = GetCard(param.ucId);
					// The weapon depends on the card's weapon type, so a unit whose card is
					// missing gets no weapon.
					param.Weapon = param.Card != null ? GetWeapon(param.uwId, param.Card.WeaponType) : null;
					// Accessories are filtered from the accessories pool by this set's ua ids.
					param.Accessories = GetAccessories(equipments[i].CreateUaIdArray()); // アクセサリー情報 ジュウジン対応で配列に変更
					if (param.Card != null) {
						// Each exboard slot from 0 up to SlotNum-1 is filled from fragments using
						// the card's equipped id for that slot; a slot whose fragment is not found
						// is left as the param had it, and nothing is set when the card is
						// missing.
						for (int j = 0; j < UnitExBoardModel.SlotNum; j++) {
							ExBoardModel.Param p = GetExBoard(param.Card.GetEquipExBoardId(j).ToString());
							if (p != null) {
								param.ExBoard.SetExBoard(j, p);
							}
						}
					}
					retParams[i] = param;
				}
				return retParams;
			}
		}
		// 使用する武器を取得する
		public WeaponModel.Param GetWeapon(string uwId, Refer.WeaponType weaponType) {
			// The first weapon with a matching uwId wins; with no pool or no match it falls back
			// to WeaponModel.GetDefaultWeapon for the given weapon type.
			if (weapons != null) {
				foreach (WeaponModel.Param param in weapons) {
					if (param.uwId == uwId) {
						return param;
					}
				}
			}
			return WeaponModel.GetDefaultWeapon(weaponType);
		}
		// 使用するアクセサリーを取得する
		public List<AccessoryModel.Param> GetAccessories(string[] uaIds) {
			// The result keeps the order of the accessories pool, not of uaIds; each pool entry is
			// added at most once however often its id appears, and a missing pool yields an empty
			// list.
			List<AccessoryModel.Param> list = new List<AccessoryModel.Param>();
			if (accessories != null) {
				for (int i = 0, length = accessories.Length; i < length; i++) {
					AccessoryModel.Param accessory = accessories[i];
					if(Array.Find(uaIds, (id)=>{return id == accessory.uaId;}) != null){
						list.Add (accessory);
					}
				}
			}
			return list;
		}
		public ExBoardModel.Param GetExBoard(string ufid) {
			// Linear search by ufId; null when fragments is unset or nothing matches, which
			// UnitParams treats as an empty slot.
			if (fragments != null) {
				foreach (ExBoardModel.Param param in fragments) {
					if (param.ufId == ufid) {
						return param;
					}
				}
			}
			return null;
		}
		// 使用するカードを取得する
		public CardModel.Param GetCard(string ucId) {
			// First card with a matching ucId, or null; UnitParams then gives that unit no weapon
			// and no exboard.
			if (cards != null) {
				foreach (CardModel.Param param in cards) {
					if (param.ucId == ucId) {
						return param;
					}
				}
			}
			return null;
		}

	}

	// ルームに参加しているクライアントのステータス
	public enum ClientStatus
	{
		/// <summary>
		/// Values count up from NONE = 0 in declaration order, and SendLocalClientStatus sends them
		/// as ints, so inserting or reordering members changes what peers receive.
		/// </summary>
		NONE = 0,

		WAIT,				// 入室中、接続待ち

		READY,				// ロビー画面上で準備完了状態になった
		START,				// マッチ画面でモンスター生成要求
		SETTING_MONSTER,	// マッチ画面でモンスター生成中
		SETTING_MAP,		// マッチ画面でマップ生成要求
		SETTING_OBJECT,		// マッチ画面でオブジェクト生成完了待ち
		SETTING_FIELD,		// マッチ画面で雑魚敵生成要求
		SETTING_PLAYER,		// マッチ画面でクライアントプレイヤー生成要求
		SYNC_COMPLETE,		// マッチ画面でのスタンプ生成要求完了（この状態になるとホストにパケット送信が送信可能となる）
		PLAY_INGAME,		// マッチ画面で遊んでいる状態

		CLEAR,				// クエストクリア
		
		LEAVE,				// マッチ途中でゲームを抜けた
	};
	
	// ゲーム種類
	public enum GameType{
		Coop4,				// ４人協力
		Coop2p,				// club_sp2Pクエスト　2p協力
		Single2p,			// club_sp2Pクエストの片割れ１ｐ　厳密には1p協力プレイ
		VS,
	};

	public delegate void OnConfirmEventHandler();
	public delegate void OnInvokeMatchStartHandler();
	public delegate bool OnReciveInvokeMatchPacketHandler();

	public void PrepareInvokeMatch ()
	{
		// The waiting flag is set before the confirm packet goes out, and since no accessId is
		// passed the packet is broadcast to the whole room.
		isWaitingAccept = true;
		SendConfirmPacket();
	}

	public static Coop_Model_Suspend CreateSuspendPacket()
	{
		var model = new Coop_Model_Suspend();
		// Suspend and resume packets both use this same fixed to_user_id.
		model.to_user_id = "                                ";
		return model;
	}

	public static Coop_Model_Resume CreateResumePacket()
	{
		var model = new Coop_Model_Resume();
		model.to_user_id = "                                ";
		return model;
	}

	// //ここからパケット送信処理

	// accessIdが空ならマルチキャスト、指定されていればそのクライアントにメッセージを送信する
	private void SendConfirmPacket( string accessId = "" )
	{
		Coop_Model_MatchConfirm packet = new Coop_Model_MatchConfirm();

		// A null or empty accessId selects broadcast; any other value sends only to that client.
		if( String.IsNullOrEmpty( accessId ))
		{
			Singleton<CoopManager>.I.SendRoomPacketBroadcast(packet, true, false);
		}
		else
		{
			Singleton<CoopManager>.I.SendRoomPacketTo(accessId, packet, true);
		}
	}
	
	// 現在のステータスを送る
	private int SendLocalClientStatus( string accessId )
	{
		Coop_Model_ClientStatus packet = new Coop_Model_ClientStatus();
		// Sends the local client's status as its int value; the return value of SendRoomPacketTo
		// is passed through unchanged.
		packet.status = (int)Singleton<CoopManager>.I.GetLocalClientInfo().status;
		return Singleton<CoopManager>.I.SendRoomPacketTo(accessId, packet, true);
	}

	// チャーハウスステータスを送る
	private int SendLocalClientEditStatus( string accessId )
	{
		Coop_Model_ClientEditStatus packet = new Coop_Model_ClientEditStatus();
		// Same pattern as SendLocalClientStatus, but with the edit status.
		packet.status = (int)Singleton<CoopManager>.I.GetLocalClientInfo().editStatus;
		return Singleton<CoopManager>.I.SendRoomPacketTo(accessId, packet, true);
	}

	public SlotInfo GetSlot(int userId)
	{
		// Returns the first slot whose client has this userId; slots without a client are skipped,
		// and null means the user holds no slot.
		foreach( SlotInfo slot in SlotList ){
			if(slot.clientInfo != null && slot.clientInfo.userId == userId){
				return slot;
			}
		}
		return null;
	}

	public SlotInfo GetMySlot()
	{
		// Looks up the slot by the logged-in player's id.
		return GetSlot(Singleton<GlobalDataManager>.I.m_Player.info.id);
	}

	// // ここから制御処理

	// インゲーム開始
	private void StartInGame( )
	{
		// Other in-game stamps are unloaded and the room's quest is recorded as the current
		// generated quest before the scene change into the game is requested.
		Singleton<StampManager>.I.UnloadOtherIngameStamp();
		Singleton<GlobalDataManager>.I.m_CurrentGeneratedQuest = QuestData;
		Singleton<OutGameManager>.I.ChangeScene( OutGameManager.Scene.GoToInGame, true );
	}

	public enum RoomStatus
	{
		NONE = 0,
		LOBBY,
		MATCH,
	};

	public bool IsHostPlayer()
	{
		// 何かがまずい！
		if( !Singleton<CoopManager>.IsValid() || !Singleton<GlobalDataManager>.IsValid( ) )
		{
			return false;
		}

		if( RoomInfo.userLobby.hostUserId == Singleton<GlobalDataManager>.I.m_Player.info.id )
		{
			return true;
		}
		
		return false;
	}

    public void SetPubishInfo(RoomModel.PublishInfo publishInfo, bool clearFlag = true)
    {
        //公開情報を配列形式に変換
        if (clearFlag) {
            // With clearFlag the old publish state is cleared first, so a null publishInfo leaves
            // everything cleared; without it, a null keeps the previous values.
            ClearAllPublishInfo();
        }
        if (publishInfo == null) return;
        // Only indexes 1 to 3 of slotPublish are written from the server's slot states; index 0 is
        // not touched here.
        slotPublish[1] = publishInfo.slotState1;
        slotPublish[2] = publishInfo.slotState2;
        slotPublish[3] = publishInfo.slotState3;
        availableNum   = publishInfo.availableNum;
        return;
    }

    // 自分が作成した招待コードを削除する
	public void DeleteInviteCodeMine()
	{
		// 入室していない場合は削除しない
		if (Singleton<CoopManager>.I.RoomInfo == null ||
			Singleton<CoopManager>.I.RoomInfo.userLobby == null ||
		    !Singleton<CoopManager>.I.RoomInfo.userLobby.isExistInviteLink()) {
			return;
		}

		// Beyond being in a room that has an invite link, removal also requires the portal to be
		// enabled by the tutorial and an invite-to-multi app argument key to exist.
		if (!Singleton<GlobalDataManager>.I.m_Tutorial.IsEnablePortal ()) {
			return;
		}

		if (!Singleton<GlobalDataManager>.I.m_AppArgKeys.ContainsKey(GlobalDataManager.APPARGKEY_INVITETOMULTI)) {
			return;
		}

		// The app argument gives the PlayerPrefs key name under which the player's own invite code
		// is stored.
		string KEY_INVITETOMULTI = Singleton<GlobalDataManager>.I.m_AppArgKeys[GlobalDataManager.APPARGKEY_INVITETOMULTI];
		string inviteCode = PlayerPrefs.GetString(KEY_INVITETOMULTI);

		// マイコードがない場合は削除しなくて良い
		if (string.IsNullOrEmpty(inviteCode)) {
			return;
		}

		// 現在の招待リンクにマイコードが含まれている場合は招待コードを削除しておく
		string inviteLink = Singleton<CoopManager>.I.RoomInfo.userLobby.inviteLink;
		// If the stored code appears anywhere in the room's invite link as a substring, the stored
		// code is removed.
		if (inviteLink.IndexOf(inviteCode) >= 0) {
			PlayerPrefs.DeleteKey(KEY_INVITETOMULTI);

			// メニューを更新しておく（失敗しても必要が無いので何もしない）
			if (Singleton<OutGameManager>.IsValid ()) {
				Singleton<OutGameManager>.I.Menu.RefreshBottomMenu ();
			}
		}
	}

	// 自己紹介を変更する
	public void UpdateComment (string comment, Action<bool> onComplete = null)
	{
		StartCoroutine (RequestCoroutineUpdateComment (comment, onComplete));
	}
	private IEnumerator RequestCoroutineUpdateComment (string comment, Action<bool> onComplete)
	{
		CoopUpdateCommentKrSendParam requestData = new CoopUpdateCommentKrSendParam ();
		// The unescaped text is kept so that a retry re-runs the whole cleanup on the original
		// input instead of escaping already escaped text.
		string rawComment = comment;

		// 改行削除
		comment = comment.Replace("\n", " ");

		// アプリ側でもエスケープを行っておく
		// 制御文字を削除
		comment = JsonEscape.removeSpecialChars (comment);
		// json用のエスケープ
		comment = JsonEscape.escape (comment);

		// Newlines are turned into spaces before control characters are stripped, so line breaks
		// survive as word separators; JSON escaping is applied last.
		requestData.comment = comment;

		yield return StartCoroutine (Singleton<NetworkManager>.I.RequestCoroutine
			<CoopUpdateCommentKrSendParam, CoopUpdateCommentKrModel> (
			CoopUpdateCommentKrModel.URL,
			requestData,
			(CoopUpdateCommentKrModel ret) => {

				// エラー
				if (ret.Error != Error.None) {

					// On error the user is asked whether to retry: Yes starts a fresh request
					// through UpdateComment with the same callback, No reports false, and success
					// reports true.
					Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.YesNo, ret.Error, (Dialog.Result sel) => {
						if (sel == Dialog.Result.Yes)
						{
							UpdateComment(rawComment, onComplete);
						}
						else if (onComplete != null)
						{
							onComplete(false);
						}
					});

				}
				else
				{
					if( onComplete != null )
					{
						onComplete(true);
					}
				}
			},
			string.Empty));
	}

	// キャラ装備を変更する
	public void UpdateCharaChange (int status, Action<bool> onComplete = null)
	{
		StartCoroutine (RequestCoroutineUpdateCharaChange (status, onComplete));
	}
	private IEnumerator RequestCoroutineUpdateCharaChange (int status, Action<bool> onComplete)
	{
		// Sends the status to the server; the response handler does nothing with the result.
		CoopUpdateCharaChangeKrSendParam requestData = new CoopUpdateCharaChangeKrSendParam ();
		requestData.status = status;
		yield return StartCoroutine (Singleton<NetworkManager>.I.RequestCoroutine
			<CoopUpdateCharaChangeKrSendParam, CoopUpdateCharaChangeKrModel> (
			CoopUpdateCharaChangeKrModel.URL,
			requestData,
			(CoopUpdateCharaChangeKrModel ret) => {
			},
			string.Empty));
	}
	
	//現在募集中のスロット情報
	public class SlotInfo
	{
		/// <summary>
		/// Pairs a slot's server status with the client occupying it; clientInfo may be null, which
		/// GetSlot allows for.
		/// </summary>
		public RoomModel.SlotInfo.Status status;
		public ClientInfo clientInfo;
		public Player lobbyPlayer;			// Start済みかはここ参照
		public string continueToken;		// コンテニューに必要なトークン
		// レンセンが可能かをサーバーから受け取ったフラグ
		public bool rensenOk = false;
	}
}
