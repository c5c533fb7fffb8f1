/*
 * Runs what follows a player's knockout: dialogs offering a paid continue, a retry or a
 * retirement, the server continue requests, and reviving the player when the server accepts. Each
 * of the three dialog entry points builds a QuestContinueSendParam from the current quest and coop
 * tokens, then chains nested dialogs. Confirming calls RequestQuestContinueOne, whose callback
 * stores any returned tokens in CoopManager and revives through StageManager. Declining a
 * follow-up dialog usually re-enters the same entry method, which reopens the first dialog. The
 * rest covers event-log helpers for items, emotes and enemy appearances, plus accessors and checks
 * for moving on to the next quest or location.
 */
using UnityEngine;
using System.Collections.Generic;
using App.Network;

/// <summary>
/// インゲームマネージャー
/// </summary>
public partial class InGameManager : Singleton<InGameManager>
{
	/// <summary>
	/// コンティニューするか確認するダイアログを表示（コンティニュー可能なプレイヤー情報(クリスタル数)を合わせて表示）
	/// </summary>
	public void ShowCoopContinueDialog( int playerId, System.Action<bool> onComplete = null )
	{
		// Outside a coop game this returns without calling onComplete, so the caller gets no
		// result from this path.
		bool isCoopGame = CoopManager.IsValid() && CoopManager.I.IsCoop;
		if( !isCoopGame )
		{
			return;
		}
		
		// A player who is already alive needs no continue, and onComplete is not called.
		if( InGameManager.I.players[playerId].IsAlive() )
		{
			return;
		}
		
		// Both the game-wide reborn mode and this player's reborn state must be true to skip the
		// dialog.
		if( InGameManager.I.IsReborn && InGameManager.I.players[playerId].IsReborn() )
		{
			return;
		}

		//　party内は全員完全に死んでいる判定か
		if( CoopManager.I.IsCoop2p)
		{
			List<Player> partyMembers = InGameManager.I.partyMembers;
			// Null members and members for which IsPredactionUnableAct is true are ignored. Any
			// other member who is still alive ends the method, so the dialog opens only when no
			// one else in a 2-player party can act.
			for( int i = 0; i < partyMembers.Count; i++ )
			{
				Player player = partyMembers[i];
				if( player == null )
				{
					continue;
				}
				
				if( player.IsPredactionUnableAct() )
				{
					continue;
				}
				
				if( player.IsAlive() )
				{
					return;	// 生きているプレイヤーがいる
				}
			}
		}
		

		// The local client's own user name is shown both in the continue dialog and in the price
		// confirmation message.
		CoopManager.ClientInfo myClientInfo = CoopManager.I.GetLocalClientInfo();
		string targetName = myClientInfo.userName;
		// The price shown is the single-continue cost, matching the URL_ONE request that
		// RequestQuestContinueOne sends.
		int continueJewelNum = GlobalDataManager.I.m_CurrentGeneratedQuest.continueCostList.one;
		int maxContinueNum = CoopManager.I.GetRemainContinueCount();
		// The request parameters are built once, when the dialog opens. Each recursive reopen
		// builds them again from the current coop tokens.
		QuestContinueSendParam sendParam = CreateContinueSendParam(playerId);
		// Shared result handler for the Yes path. A false result, such as too few crystals or the
		// coop continue limit being reached, reopens the whole dialog, so the player can choose
		// again.
		System.Action<bool, List<QuestGenerateModel.UserContinueToken>> onContinueComplete = (bool bContinued, List<QuestGenerateModel.UserContinueToken> tokens)=>{
			if( bContinued )
			{
				// リザルト画面からCO-OP[Host不在]用
				if( tokens != null )
				{
					CoopManager.I.SetTargetTokens( tokens );
				}
				
				SoundManager.I.Play(SoundManager.JINGLE.Continue_alone, false	);
				// Any tokens the server returned are passed along with the revive.
				Player reviveplayer = StageManager.I.RevivePlayer( playerId, true, tokens );
				if( CoopManager.I.IsCoop2p )
				{
					// When the revived slot is not the one being controlled, the loop finds the
					// revived party member. It hides the current character unless that character
					// is flagged by IsPredactionUnableAct, shows the revived one with
					// AppearPlayer, and reports the change to peers when synchronized.
					if( InGameManager.I.CurrentCharacterSlotNo != playerId )
					{
						foreach( var player in InGameManager.I.partyMembers )
						{
							if( player == reviveplayer )
							{
								Player cplayer = InGameManager.I.players[InGameManager.I.CurrentCharacterSlotNo];
								bool bReviveCharSwap = false;	// 復活した以外のキャラを交代したか
								if( !cplayer.IsPredactionUnableAct() )
								{
									cplayer.gameObject.SetActive(false);
									bReviveCharSwap = true;
								}

								InGameManager.I.AppearPlayer( player.PlayerSlotNo, null );
								
								// 切り替えた場合、全体通知
								if( CoopManager.IsSynchronize )
								{
									// The flag tells peers whether another character was hidden
									// during the switch, or whether the switch happened without
									// one.
									CoopManager.I.OnCoopCharacterChange( player.PlayerSlotNo, bReviveCharSwap );
								}
								break;
							}
						}
					}
					else
					{
						// If the revived slot is already the controlled character, re-enabling its
						// GameObject is enough.
						reviveplayer.gameObject.SetActive(true);
					}
				}
				
				if( onComplete != null )
				{
					onComplete(true);
				}
			}
			else
			{
				ShowCoopContinueDialog( playerId, onComplete );
			}
		};

		//　コンテニュー依頼先が２つある（リクエストルームにいる人と、店舗にいる人）で、その人がコンティニューすれば「続けますか？」
		Message.Common_msg messageKey = (CoopManager.I.IsRoomOwner())
			? Message.Common_msg.ROOMOWNER_CONTINUE_CONFIRMATION
			: Message.Common_msg.SHOP_CONTINUE_CONFIRMATION;

		System.Action<UI_CoopContinueDialog.ButtonType> onButtonSelect = (UI_CoopContinueDialog.ButtonType buttonType) =>
        {
          // Yes leads to a price confirmation and then the server request. Retire leads to one or
          // two confirmations before onComplete(false).
          switch (buttonType) {
            case UI_CoopContinueDialog.ButtonType.Yes: {
              // The format arguments are passed in order: cost, target name, current crystal
              // count.
              var message = string.Format (MessageManager.I.GetMessage (Message.Common_msg.CONTINUE_DESIDE_CONFIRMATION), continueJewelNum, targetName, GlobalDataManager.I.m_Player.status.crystal);
              UIManager.I.CommonUI.OpenDialog(Dialog.Type.YesNo,
                message,
                (Dialog.Result result) => {
                  // ダイアログ中に他プレイヤーに復活してもらった場合は何もしない
                  if (InGameManager.I.players[playerId].IsAlive()) {
                    return;
                  }
                  if (result == Dialog.Result.Yes) {
                    // 蘇生予備行動待ちで誰かが復帰作業中であったら待て
                    int actionRevivalSlotNo = InGameManager.I.players[playerId].GetActionRevivalSlotNo ();
                    bool bReborn = InGameManager.I.players[playerId].IsReborn ();
                    // A value of -1 means no one is performing a revival action on this player.
                    // Otherwise the reviver's name comes from SlotList in 4-player coop, or from
                    // buddyInfo in other coop games.
                    if (actionRevivalSlotNo != -1 ) {
                      string userName = CoopManager.I.IsCoop4 ? CoopManager.I.SlotList [actionRevivalSlotNo].clientInfo.userName : CoopManager.I.buddyInfo.userName;					
                      string revivalMessage = string.Format (MessageManager.I.GetMessage (Message.Common_msg.FRIEND_REVIVAL_ACTION), userName);
                      // After the OK, the dialog reopens, so the player can try again once the
                      // revival action has settled.
                      UIManager.I.CommonUI.OpenDialog (Dialog.Type.OK, revivalMessage, delegate(Dialog.Result r) {
                        ShowCoopContinueDialog (playerId, onComplete);
                      }, false);
                    } else if (bReborn ) {
                      // In the reborn case the message names the downed player: the slot's user
                      // name in 4-player coop, otherwise the unit name.
                      string userName = CoopManager.I.IsCoop4 ? CoopManager.I.SlotList [playerId].clientInfo.userName : InGameManager.I.players[playerId].unit.Name;		
                      string revivalMessage = string.Format (MessageManager.I.GetMessage (Message.Common_msg.FRIEND_REVIVAL_CONTINUE), userName);
                      UIManager.I.CommonUI.OpenDialog (Dialog.Type.OK, revivalMessage, delegate(Dialog.Result r) {
                        ShowCoopContinueDialog (playerId, onComplete);
                      }, false);
                    } else {
                      // The server is contacted only when no revival action is pending and the
                      // player is not reborn.
                      RequestQuestContinueOne (sendParam, onContinueComplete);
                    }
                  } else {
                    // Answering No to the price confirmation returns to the continue dialog.
                    ShowCoopContinueDialog (playerId, onComplete);
                  }
                }, false);
            }
            break;
            case UI_CoopContinueDialog.ButtonType.Retire: {
              UIManager.I.CommonUI.OpenDialog(Dialog.Type.YesNo, MessageManager.I.GetMessage(messageKey),
                (Dialog.Result result) => {
                  // A No on the retire confirmation also reopens the continue dialog, handled by
                  // the else branch below.
                  if (result == Dialog.Result.Yes) {
                    // ホスト権を持つか
                    if( CoopManager.I.IsRoomOwner() )
                    {
                      // The room owner gets one more confirmation before retiring. A No here
                      // reopens the continue dialog.
                      UIManager.I.CommonUI.OpenDialog(Dialog.Type.YesNo,MessageManager.I.GetMessage(Message.Common_msg.CONTINUE_CONFIRMATION),
                                                    (Dialog.Result result2)=>{
                                                      if( result2 == Dialog.Result.Yes )
                                                      {
                                                        if( onComplete != null )
                                                        {
                                                          onComplete(false);
                                                        }
                                                      }
                                                      else
                                                      {
                                                        ShowCoopContinueDialog( playerId, onComplete );
                                                      }
                                                    }, false);
				
                    }
                    else
                    {
                      // Players who are not the room owner retire after a single confirmation.
                      if( onComplete != null )
                      {
                        onComplete(false);
                      }
                    }
                  } else {
                    ShowCoopContinueDialog (playerId, onComplete);
                  }
                }, false);
            }
            break;
          }
        };

		// The emotion menu is closed first if it is open. Each reference is null-checked, because
		// the in-game UI or its menu may be absent.
		if( InGameManager.I.InGameUI != null )
		{
			if( InGameManager.I.InGameUI.emotionMenu != null )
			{
				if( InGameManager.I.InGameUI.emotionMenu.GetIsOpen() )
				{
					InGameManager.I.InGameUI.emotionMenu.Close();
				}
			}
		}

		// The remaining continue count comes from CoopManager and is shown together with the
		// price.
		UIManager.I.CommonUI.OpenCoopContinueDialog( targetName, continueJewelNum, maxContinueNum, onButtonSelect, null);
	}
	
	/// <summary>
	/// コンティニューするか確認するダイアログを表示（このプレイヤー情報(クリスタル数)を合わせて表示）
	/// </summary>
	public void ShowContinueWithConfirmationDialog( int playerId, string continueMessage, int continueJewelNum, string targetName, string cancelConfirmMessage, System.Action<bool> onComplete = null )
	{
		//　プレイヤーの情報
		if( InGameManager.I.players[playerId].IsAlive() )
		{
			return;
		}
		// In infinite mode no continue is offered. The method reports false at once instead of
		// opening any dialog.
		if( InGameManager.I.IsInfinite )
		{
			if( onComplete != null )
			{
				onComplete(false);
			}
			return;
		}
		QuestContinueSendParam sendParam = CreateContinueSendParam(playerId);
		// The continue dialog returns Yes, Retry, or another result. Any other result is treated
		// as a request to cancel, and gets its own confirmation.
		UIManager.I.CommonUI.OpenContinueDialog( continueMessage, (Dialog.Result result)=>{
			if(result == Dialog.Result.Yes )
			{
				var message = string.Format( MessageManager.I.GetMessage (Message.Common_msg.CONTINUE_DESIDE_CONFIRMATION),
				                             continueJewelNum, targetName, GlobalDataManager.I.m_Player.status.crystal);
				UIManager.I.CommonUI.OpenDialog(Dialog.Type.YesNo, message, delegate (Dialog.Result result_2)
				                                {
					if(result_2 == Dialog.Result.Yes)
					{
						RequestQuestContinueOne(sendParam, (bool bContinued, List<QuestGenerateModel.UserContinueToken> tokens)=>{
							if( bContinued )
							{
								// リザルト画面からCO-OP[Host不在]用
								if( tokens != null )
								{
									CoopManager.I.SetTargetTokens( tokens );
								}
								SoundManager.I.Play(SoundManager.JINGLE.Continue_alone, false	);
								
								Player player = StageManager.I.RevivePlayer( playerId, true, tokens );

								// Outside coop, the revived player is moved to the last playing
								// player's position, but only when both objects exist.
								if( !CoopManager.IsValid() ||
								   !CoopManager.I.IsCoop )
								{
									if( player != null && InGameManager.I.LastPlayingPlayer != null )
									{
										player.transform.position = InGameManager.I.LastPlayingPlayer.transform.position;
									}
								}
								
								if( onComplete != null )
								{
									onComplete(true);
								}
							}
							else
							{
								// A failed request, for example too few crystals, reopens this
								// dialog with the same arguments.
								ShowContinueWithConfirmationDialog( playerId, continueMessage, continueJewelNum, targetName, cancelConfirmMessage, onComplete );
							}
						});
					}
					else
					{
						ShowContinueWithConfirmationDialog( playerId, continueMessage, continueJewelNum, targetName, cancelConfirmMessage, onComplete );
					}
				}, false);
			}
			else if( result == Dialog.Result.Retry)
			{
			  // During the retry blank period the retry is refused, with a message that includes
			  // retryInfo.blankTime. The dialog then reopens.
			  if( Singleton<InGameManager>.I.InGameUI.IsWaitRetryTime())
			  {
			    //　リトライ不可時間に対応したエラーメッセージを表示する
			    UIManager.I.CommonUI.OpenDialog(Dialog.Type.OK, 
			      string.Format(MessageManager.I.GetMessage(Message.Common_msg.ERROR_QUEST_RETRY_DISABLE_TIME), GlobalDataManager.I.m_CurrentGeneratedQuest.retryInfo.blankTime),
			      (Dialog.Result result_2)=>{
			      ShowContinueWithConfirmationDialog( playerId, continueMessage, continueJewelNum, targetName, cancelConfirmMessage, onComplete );
			    },false
			    );
			  }
			  else
			  {
			    var message = MessageManager.I.GetMessage(Message.Common_msg.QUEST_RETRY_MSG);
			    UIManager.I.CommonUI.OpenDialog(Dialog.Type.YesNo, message,
			      (Dialog.Result result_2)=>{
			      if(result_2 == Dialog.Result.Yes)
			      {
			        // タイム強制停止解除
			        TimeManager.I.ResetTimeScaleFromStop();
			        // The pause flag is cleared together with the time-scale reset before
			        // RetryMission. onComplete is never called on this path.
			        InGameManager.I.IsDuringPause = false;
			        StageManager.I.RetryMission();
			      }
			      else
			      {
			        ShowContinueWithConfirmationDialog( playerId, continueMessage, continueJewelNum, targetName, cancelConfirmMessage, onComplete );
			      }
			    },false);
			  }
			}
			else
			{
				//　リザルトに進む、リタイア・・・キャンセルしたいか尋ねる
				UIManager.I.CommonUI.OpenDialog(Dialog.Type.YesNo, cancelConfirmMessage,
				                                delegate(Dialog.Result result_2){
					if(result_2 == Dialog.Result.Yes)
					{
						if( onComplete != null )
						{
							onComplete(false);
						}
					}
					else
					{
						// Declining the cancel confirmation goes back to the continue dialog, so
						// this method ends only by reviving, retrying or confirming the cancel.
						ShowContinueWithConfirmationDialog( playerId, continueMessage, continueJewelNum, targetName, cancelConfirmMessage, onComplete );
					}
				}, false);
			}
		});
	}
	
	//　非常時用ダイアログ（回復・引き上げ不可観戦状態でKOした場合はこれ）
	public void ShowRevivePlayerDialog( int playerId, string continueMessage, System.Action<bool> onComplete = null )
	{
		// An alive player gets no dialog and no callback.
		if( InGameManager.I.players[playerId].IsAlive() )
		{
			return;
		}
		
		QuestContinueSendParam sendParam = CreateContinueSendParam(playerId);
		UIManager.I.CommonUI.OpenContinueDialog( continueMessage, delegate(Dialog.Result result) {
			if(result == Dialog.Result.Yes)
			{
				// 蘇生予備行動待ちで誰かが復帰作業中であったら待て
				int actionRevivalSlotNo = InGameManager.I.players[playerId].GetActionRevivalSlotNo();
        bool isReborn = InGameManager.I.players[playerId].IsReborn();
				// Unlike the coop dialog, a pending revival action or a reborn state ends this
				// flow with onComplete(false) after the OK. It does not reopen the dialog. The
				// name always comes from the downed player's own slot or unit.
				if( actionRevivalSlotNo != -1 || isReborn)
				{
					string userName = CoopManager.I.IsCoop4 ? CoopManager.I.SlotList[playerId].clientInfo.userName : InGameManager.I.players[playerId].unit.Name;					
					string revivalMessage = string.Format( MessageManager.I.GetMessage(Message.Common_msg.FRIEND_REVIVAL_CONTINUE), userName );
					UIManager.I.CommonUI.OpenDialog(Dialog.Type.OK, revivalMessage, delegate(Dialog.Result r){
						if( onComplete != null )
						{
							onComplete(false);
						}
					}, false);
					return;
				}
				
				// A failed request here does not reopen anything. bContinued is passed straight to
				// onComplete, and the player is revived only on success.
				RequestQuestContinueOne(sendParam, (bool bContinued, List<QuestGenerateModel.UserContinueToken> tokens)=>{
					
					if( bContinued )
					{
						// リザルト画面からCO-OP[Host不在]用
						if( tokens != null )
						{
							CoopManager.I.SetTargetTokens( tokens );
						}
						SoundManager.I.Play(SoundManager.JINGLE.Continue_alone, false	);

						StageManager.I.RevivePlayer( playerId, true, tokens );
					}
					
					if( onComplete != null )
					{
						onComplete(bContinued);
					}
				} );
			}
			else
			{
				// Any answer other than Yes reports false.
				if( onComplete != null )
				{
					onComplete(false);
				}
			}
			
		});
	}

	/// <summary>
	/// クエスト コンティニュー要求　単体
	/// </summary>
	public void RequestQuestContinueOne( QuestContinueSendParam sendParam, System.Action<bool, List<QuestGenerateModel.UserContinueToken>> onComplete )
	{
		// Every single continue goes through URL_ONE. The crystal count and the error handling are
		// added by RequestQuestContinue.
		RequestQuestContinue(QuestContinueModel.URL_ONE, sendParam, onComplete);
	}

	/// <summary>
	/// クエスト コンティニュー要求　
	/// </summary>
	private void RequestQuestContinue( string url, QuestContinueSendParam sendParam, System.Action<bool, List<QuestGenerateModel.UserContinueToken>> onComplete )
	{
		// クリスタルの残数を入れる
		sendParam.nowCrystal = GlobalDataManager.I.m_Player.status.crystal;

		// The current crystal count is read on each call, so a retried request sends the latest
		// value. ERR_CRYSTAL_USED_ERR is handled exactly like success: the quest's ct and the
		// crystal count are replaced with the server's values, and the returned tokens are passed
		// on.
		NetworkManager.I.Request<QuestContinueSendParam, QuestContinueModel>(url, sendParam, (ret)=>{
			
			switch (ret.Error) {
				case App.Network.Error.None:
				case Error.ERR_CRYSTAL_USED_ERR:
					// クエスト情報の変更
					GlobalDataManager.I.m_CurrentGeneratedQuest.ct = ret.result.ct;
					
					// クリスタルの所持数を更新
					GlobalDataManager.I.m_Player.status.crystal = ret.result.crystal;
					
					onComplete(true, ret.result.userContinueTokens);
					break;
					
				// On a shortage, Yes opens the purchase prefab under the system GUI camera. When
				// that closes, it is destroyed and false is reported whether or not anything was
				// bought. Callers that reopen their dialog then let the player try again.
				case Error.ERR_CRYSTAL_NOT_ENOUGH:
					//コンティニューにクリスタルが足りない場合  購入画面へ開く処理
					SoundManager.I.Play(SoundManager.SE.cancel, false );
					UIManager.I.CommonUI.OpenDialog( Dialog.Type.YesNo, MessageManager.I.GetMessage(Message.Common_msg.CMN_CRYSTAL_SHORTAGE_AND_BUY), (Dialog.Result s)=>{
						if( s == Dialog.Result.Yes )
						{
							GameObject purchaseDialogObj = Instantiate(Resources.Load("UI/Prefabs/UI_Purchase")) as GameObject;
							purchaseDialogObj.transform.parent = UIManager.I.SystemGUICamera.transform;
							purchaseDialogObj.transform.localScale = Vector3.one;
							purchaseDialogObj.transform.localPosition = Vector3.zero;
							UI_Purchase purchase = purchaseDialogObj.GetComponent<UI_Purchase>();
							purchase.m_OnClose = (bool bPurchased)=>{
								Destroy(purchase.gameObject);
								
								onComplete(false, null);
							};
						}
						else
						{
							onComplete(false, null);
						}
					}, false);
					break;
					
				// Going over the coop continue limit reports false after the OK, without changing
				// any quest state.
				case Error.ERR_COOP_OVER_MAX_CONTINUE_COUNT:
					UIManager.I.CommonUI.OpenDialog(Dialog.Type.OK, MessageManager.I.GetMessage(Message.Common_msg.CONTINUE_NO_CONTINUE_COUNT),(Dialog.Result s)=>{
						
						onComplete(false, null);
					}, false);
					break;
					
				// For other errors, Yes resends the same parameters through URL_ONE. No resets the
				// time scale and changes to the Fatal out-game scene, and onComplete is never
				// called.
				default:
					//クエスト生成の場合はサーバー側のクエスト情報が変更されるためOutGameからやりなおしになるので次の処理
					UIManager.I.CommonUI.OpenDialog(Dialog.Type.YesNo, ret.Error, delegate(Dialog.Result sel) {
						if( sel == Dialog.Result.Yes)
						{
							RequestQuestContinueOne(sendParam, onComplete);
						}
						else
						{
							Singleton<TimeManager>.I.ResetTimeScaleFromStop();
							SceneManager.ChangeOutGame(OutGameManager.Scene.Fatal);
						}
					});
					break;
			}
		}, string.Empty);
	}
	
	
	/// <summary>
	/// クエスト　任意で調菜出来るか要求
	/// </summary>
	public void RequestQuestContinueRod( List<int> players, System.Action<bool, List<QuestGenerateModel.UserContinueToken>> onComplete )
	{
		// Builds action-continue parameters for the listed player slots and sends them to URL_ROD.
		QuestActionContinueSendParam sendParam = CreateActionContinueSendParam(players);
		RequestQuestContinueFromAction( players, QuestContinueModel.URL_ROD, sendParam, onComplete );
	}	
	
	public void RequestQuestContinueFromAction( List<int> players, string url, QuestActionContinueSendParam sendParam, System.Action<bool, List<QuestGenerateModel.UserContinueToken>> onComplete )
	{
		// ERR_COOP_RAISE_FAILED is handled like success: ct is updated and true is reported with
		// any tokens. The crystal count is not touched here.
		NetworkManager.I.Request<QuestActionContinueSendParam, QuestContinueModel>(url, sendParam, (ret)=>{
			
			switch (ret.Error) {
				case App.Network.Error.None:	// 成功
				case App.Network.Error.ERR_COOP_RAISE_FAILED:	// 失敗時
					
					// クエスト情報の変更
					GlobalDataManager.I.m_CurrentGeneratedQuest.ct = ret.result.ct;
					
					{
						onComplete(true, ret.result.userContinueTokens);	// コンティニュートークンを取っておくのでCOOP用
					}
					break;
				default:
					//クエスト生成の場合はサーバー側のクエスト情報が変更されるためOutGameからやりなおしになるので次の処理
					UIManager.I.CommonUI.OpenDialog(Dialog.Type.YesNo, ret.Error, delegate(Dialog.Result sel) {
						if( sel == Dialog.Result.Yes)
						{
							// Retrying reuses the same url and parameters. Choosing No goes to the
							// Fatal scene without a time-scale reset.
							RequestQuestContinueFromAction(players, url, sendParam, onComplete);
						}
						else
						{
							SceneManager.ChangeOutGame(OutGameManager.Scene.Fatal);
						}
					});
					break;
			}
		}, string.Empty);
	}	
	
	/// <summary>
	/// コンティニュー用クエスト情報作成
	/// </summary>
	private QuestContinueSendParam CreateContinueSendParam( int playerId )
	{
		QuestContinueSendParam sendParam = new QuestContinueSendParam();
		sendParam.qt = GlobalDataManager.I.m_CurrentGeneratedQuest.qt; // この引数は不要のはずだが一応残しておく
		// ct falls back to qt when the quest's ct is null or empty.
		sendParam.ct = (!string.IsNullOrEmpty(GlobalDataManager.I.m_CurrentGeneratedQuest.ct)) ? GlobalDataManager.I.m_CurrentGeneratedQuest.ct : GlobalDataManager.I.m_CurrentGeneratedQuest.qt;
		
		if (CoopManager.I.IsCoop) {
			string targetToken;
			int targetUserId;
			// In coop, a target token found for playerId fills targetCt and targetUserId, and ct
			// is replaced with the local slot's continueToken. Without a target, ct stays the
			// quest-level value.
			if( CoopManager.I.GetTargetToken( playerId, out targetUserId, out targetToken ))
			{
				sendParam.targetCt = targetToken;
				sendParam.targetUserId = targetUserId;
				
				// 自分のトークンをセット
				sendParam.ct = CoopManager.I.GetMySlot().continueToken;
			}
			// gameType is the coop game type as an int, or -1 outside coop.
			sendParam.gameType = (int)CoopManager.I.gameType;
		}
		else {
			sendParam.gameType = -1;
		}
		
		return sendParam;
	}

	/// <summary>
	/// アクションコンティニュー用クエスト情報作成
	/// </summary>
	public QuestActionContinueSendParam CreateActionContinueSendParam( List<int> players )
	{	
		QuestActionContinueSendParam sendParam = new QuestActionContinueSendParam();
		sendParam.qt = GlobalDataManager.I.m_CurrentGeneratedQuest.qt; // この引数は不要のはずだが一応残しておく
		sendParam.ct = (!string.IsNullOrEmpty(GlobalDataManager.I.m_CurrentGeneratedQuest.ct)) ? GlobalDataManager.I.m_CurrentGeneratedQuest.ct : GlobalDataManager.I.m_CurrentGeneratedQuest.qt;
		
		if (CoopManager.I.IsCoop) {
			{
				string targetToken;
				int targetUserId;
				// Each player that has an action target token appends to targetCts and
				// targetUserIds at the same time, so the two lists stay index-aligned. Players
				// without a token are skipped.
				for( int i = 0; i < players.Count; i++ )
				{
					int	playerId = players[ i ];	
				
					if( CoopManager.I.GetActionTargetToken( playerId, out targetUserId, out targetToken ))
					{
						sendParam.targetCts.Add(targetToken);
						sendParam.targetUserIds.Add(targetUserId);
						
						// 自分のトークンをセット
						sendParam.ct = CoopManager.I.GetMySlot().continueToken;
					}
				}
			} 
		
			sendParam.gameType = (int)CoopManager.I.gameType;
		}
		else {
			sendParam.gameType = -1;
		}		
		
		return sendParam;
	}

	// ギミックの演出エモート、アイテム獲得ログを出力する関数まとめ
	public void AddItemGetLog(string itemName)
	{
		// The localized item-get text is appended after the item name.
		InGameUI.AddEventLog(itemName + MessageManager.I.GetMessage(Message.Common_msg.INGAME_ITEM_GET_LOG));
	}
	public void AddEmotionLog(string actorName, Refer.EmotionType em)
	{
		string emotionMessage = string.Empty;
		// Emotion types not listed here leave the message empty, so only the actor's name is
		// logged.
		switch(em)
		{
		case Refer.EmotionType.Banzai: 	emotionMessage = MessageManager.I.GetMessage(Message.Common_msg.EMOTION_LOG_BANZAI); break;
		case Refer.EmotionType.Bowing: 	emotionMessage = MessageManager.I.GetMessage(Message.Common_msg.EMOTION_LOG_BOWING); break;
		case Refer.EmotionType.Distress: 	emotionMessage = MessageManager.I.GetMessage(Message.Common_msg.EMOTION_LOG_DISTRESS); break;
		case Refer.EmotionType.Dogeza: 	emotionMessage = MessageManager.I.GetMessage(Message.Common_msg.EMOTION_LOG_DOGEZA); break;
		case Refer.EmotionType.Handwaving: 	emotionMessage = MessageManager.I.GetMessage(Message.Common_msg.EMOTION_LOG_HANDWAVE); break;
		case Refer.EmotionType.HighFive: 	emotionMessage = MessageManager.I.GetMessage(Message.Common_msg.EMOTION_LOG_HIGHFIVE); break;
		}
		InGameUI.AddEventLog(actorName + emotionMessage);
	}
	public void AddLog(string msg, int maxCount)
	{
		InGameUI.AddEventLog(msg, maxCount);
	}

	// 敵の出現時にログを出力する
	public void AddAppearLog(Character monster)
	{
		string appearText = string.Empty;
		
		// Without stageEnemyData an empty string is still logged. The generic text gets the level
		// first and the monster name second.
		if(monster.stageEnemyData != null)
		{
			//　個別のログがない場合:A Lv.4 appeared!
			appearText = string.Format( MessageManager.I.GetMessage(Message.Common_msg.INGAME_EVENT_ENEMYAPPEAR), monster.stageEnemyData.param.level, MonsterTable.Datas[ (int)monster.stageEnemyData.param.monsterId ].monsterName );
		}
		
		InGameUI.AddEventLog(appearText);
		
	}

	// ボス出現ログを出力する
	public UI_BossAppearLog AddBossAppearLog(Transform parent, int id, Character monster, float delay)
	{
		// A new log prefab is instantiated for each call. id stacks entries: it sets the y offset
		// (id × 32), the start delay (id × 0.3 plus delay), the value passed as -(id × 32), and
		// whether id is even. For example, id 2 with delay 0.5 gives a y of 64, a delay of 1.1,
		// -64, and true.
		var instance = ((GameObject)Instantiate(Resources.Load("UI/Prefabs/UI_BossAppearLog"))).GetComponent<UI_BossAppearLog>();
		instance.transform.parent = parent;
		instance.transform.localPosition = new Vector3(0.0f, id * 32.0f, 0.0f);
		instance.transform.localScale = Vector3.one;
		instance.parentPanel = UIManager.I.UICamera.GetComponent<UIPanel>();

		string appearText = string.Empty;
		if(monster.stageEnemyData != null)
		{
			//　個別のログがある場合:Dwarf of the Damned
			if(monster.stageEnemyData.param.IsBossAppearText)
			{
				// A boss with its own appear text uses that text. Otherwise the generic text is
				// used only when MonsterTable has the monster id, and the text is left empty when
				// it doesn't.
				appearText = monster.stageEnemyData.param.bossAppearText;
			}
			else
			{
				//　個別のログがない場合:A Lv.4 appeared!
				if(MonsterTable.Datas.ContainsKey((int)monster.stageEnemyData.param.monsterId))
				{
					appearText = string.Format( MessageManager.I.GetMessage(Message.Common_msg.INGAME_EVENT_ENEMYAPPEAR), monster.stageEnemyData.param.level, MonsterTable.Datas[ (int)monster.stageEnemyData.param.monsterId ].monsterName );
				}
			}
		}
		
		instance.Appear(appearText, id * 0.3f + delay, -(id * 32.0f), id % 2 == 0);
		
		return instance;
	}
	public void CleanupEventLogs()
	{
		InGameUI.CleanupEventLogs();
	}


	// クエスト一覧で選択したアイテム情報
	public string OpenningItemCode {
		// These properties only expose fields. In this code only the opening item values and
		// nextLocation are set, by SetupOpenningItemInfo.
		get { return openningItemCode; }
	}
	public UI_QuestListItem.ItemType OpenningItemType {
		get { return openningItemType; }
	}

	// 配置一覧から自動的に次のクエストを探す
	public bool IsFindingNext {
		get { return isFindingNext; }
	}
	public QuestModel.Param NextItem {
		get { return nextItem; }
	}
	public UI_QuestListItem.ItemType NextItemType {
		get { return nextItemType; }
	}
	
	
	public string NextItemName {
		get { return nextItemName; }
	}

	//　開けたアイテムの情報登録
	public void SetupOpenningItemInfo(LocationModel.Param location, UI_QuestListItem.ItemType itemType, string itemCode)
	{	
		// Storing nextLocation here also decides what IsLocationLocked compares against.
		nextLocation = location;
		openningItemType = itemType;
		openningItemCode = itemCode;
	}
	
	public void ClearMissionList()
	{
		// Each list is cleared and then set to null. Lists that are already null are skipped, so
		// repeated calls are harmless.
		if(itemList != null)
		{
			itemList.Clear();
			itemList = null;
		}
		if(itemNameList != null)
		{
			itemNameList.Clear();
			itemNameList = null;
		}
		if(itemTypeList != null)
		{
			itemTypeList.Clear();
			itemTypeList = null;
		}
	}
	
	//　次の配置に移動できるかどうか判定し、その結果を返す関数。呼び出しパターン２種の為作った。
	public bool IsGoNextableLocation()
	{
		//　クリア時、自動でフィールドを攻略する設定になっているかどうか
		if(InGameManager.I.IsEventMode())
		{
			if(!GlobalDataManager.I.m_Player.info.goNextQuestEventFlag)
			{
				return false;
			}
		}
		else
		{
			if(!GlobalDataManager.I.m_Player.info.goNextQuestAreaFlag)
			{
				return false;
			}
		}
		
		//　チュートリアル時はイベントコードを見るのでEvent攻略可能オプションがある場合に自動攻略が実行される。のでStopする必要がある。通常のフィールドを攻略した場合はEvent攻略はtrueの場合が多い。
		if(GlobalDataManager.I.m_Tutorial.IsTutorial())
		{
			return false;
		}
		
		//　コープ時。
		if(CoopManager.IsValid() && CoopManager.I.IsCoop)
		{
			return false;
		}
		
		//　配置シーンのみ
		if(IsScenario)
		{
			return false;
		}

		//探索クエスト時
		if(GlobalDataManager.I.isExploreQuest) return false;

		return true;
	}
	
	public bool IsGoNextable()
	{
		//　次の配置に移動できるクエストかどうか
		if(!IsGoNextableLocation())
		{
			return false;
		}
		
		//　出現するクエストが無い場合
		if(NextItem == null || NextItemName == null)
		{
			return false;
		}
		
		return true;
	}
	
	private bool IsLocationLocked()
	{
		// The next location counts as locked when the player's bpLevel is below its lockBpLv, for
		// example bpLevel 9 against lockBpLv 10. A null nextLocation counts as unlocked.
		if(nextLocation != null && GlobalDataManager.I.m_Player.status.bpLevel < nextLocation.lockBpLv)
		{
			return true;
		}
		
		return false;
	}
	
	public bool IsNormalModeCleared()
	{
		//　ノーマル／ハードキャストかどうかはRouteIDから判断。ルートID：0がノーマル。
		if(Singleton<InGameManager>.I.result.RouteId == 0)
		{
			// Any non-zero RouteId returns false.
			return true;
		}
		
		return false;
	}	
}
