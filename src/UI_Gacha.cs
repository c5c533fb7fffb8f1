/*
 * Plays the multi-draw gacha presentation and the screens that follow it. Two cut-scene coroutines
 * tint up to eleven court models silver or gold by card rarity, then play a camera animation. A
 * third coroutine then builds one character shot per draw result, with a rarity overlay, a back
 * light and entrance motions. All three read m_bSkipChara to cut a wait short.
 * OpenGachaResultMultiPage_Impl fades out, stops the effect coroutines, destroys every effect
 * object and spawned player, unloads effect resources and opens the result panel, whose callback
 * either draws again or reloads the gacha page. The remaining methods run a one-time purchase
 * draw: birthday check, optional parental lock, availability check, native purchase with session
 * token and host, and the server draw that follows.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// UI_Gacha
/// </summary>
public partial class UI_Gacha : UIController
{
	// Unity
	//===============================================================
	private IEnumerator OpenGachaMultiEffectPage_CutScene01()
	{
	    // The cut-scene root stays active for the whole coroutine and is hidden again at its end.
	    m_ObjGachaEffectCut01.gameObject.SetActive( true );

		// Index 0 maps to ply_courtmodel_1, so at most eleven models are tinted, one per draw
		// result. A null or shorter result list ends the loop and leaves later models untouched,
		// while a missing model only skips its own index.
		for (int plyIdx = 0; plyIdx < 11; plyIdx++) {

			if (m_GachaResult.order == null) break;
			if(m_GachaResult.order.Count <= plyIdx) break;

			Transform objTmp = m_ObjGachaEffectCut01.transform.FindChild( "ply_courtmodel_" + (plyIdx+1).ToString() );
			if( objTmp == null) continue;
			GameObject objCourtModel01 = objTmp.gameObject;

			Material rarityMaterial = objCourtModel01.transform.Find ("body").GetComponent<SkinnedMeshRenderer> ().material;
			if(rarityMaterial == null) continue;

			// レアリティ演出
			GachaExeModel.OrderItem order = m_GachaResult.order [plyIdx];
			int rarity = order.card.rarity;
			// Rarity 1 or 2 gets the silver texture and 3 and above gets gold; for example, a
			// rarity-3 card shows gold.
			rarityMaterial.mainTexture = rarity < 3 ? m_TextureGachaRaritySilver : m_TextureGachaRarityGold;
		}

		// アニメーションを再生する.
		Animation anim01 = m_ObjGachaEffectCut01.transform.FindChild( "CharaGacha_10ren_cut1_cam" ).GetComponent<Animation>();
		// Waits one fixed-update step per pass, so a skip request is seen within one step and ends
		// the wait early.
		if( anim01 != null ) {
			anim01.Play();
			while( anim01.isPlaying ) {
				if( m_bSkipChara ) {
					break;
				}
	            yield return new WaitForFixedUpdate();
	        }
		}

		// 早送りした場合は、画面を暗転させる
		if( m_bSkipChara ) {
			// Fades out over 0.3 s and waits the same 0.3 s so the screen is dark, then starts the
			// fade-in; the cut scene is hidden right after the fade-in begins.
			float time = 0.3f;
			Singleton<TransitionManager>.I.FadeOut( 0f, time);
			yield return new WaitForSeconds( time );
			Singleton<TransitionManager>.I.FadeIn( 0f, time);
		}

		m_ObjGachaEffectCut01.gameObject.SetActive( false );
	}

	/// <summary>
	/// Same sequence as the first cut scene, but on the second cut-scene object and its cut2 camera
	/// animation; the two methods differ only in those names.
	/// </summary>
	private IEnumerator OpenGachaMultiEffectPage_CutScene02()
	{
	    m_ObjGachaEffectCut02.gameObject.SetActive( true );

		for (int plyIdx = 0; plyIdx < 11; plyIdx++) {

			if (m_GachaResult.order == null) break;
			if(m_GachaResult.order.Count <= plyIdx) break;

			Transform objTmp = m_ObjGachaEffectCut02.transform.FindChild( "ply_courtmodel_" + (plyIdx+1).ToString() );
			if( objTmp == null) continue;
			GameObject objCourtModel02 = objTmp.gameObject;

			Material rarityMaterial = objCourtModel02.transform.Find ("body").GetComponent<SkinnedMeshRenderer> ().material;
			if(rarityMaterial == null) continue;

			// レアリティ演出
			GachaExeModel.OrderItem order = m_GachaResult.order [plyIdx];
			int rarity = order.card.rarity;
			rarityMaterial.mainTexture = rarity < 3 ? m_TextureGachaRaritySilver : m_TextureGachaRarityGold;
		}

		// アニメーションを再生する.
		Animation anim02 = m_ObjGachaEffectCut02.transform.FindChild( "CharaGacha_10ren_cut2_cam" ).GetComponent<Animation>();
		if( anim02 != null ) {
			anim02.Play();
			while( anim02.isPlaying ) {
				if( m_bSkipChara ) {
					break;
				}
	            yield return new WaitForFixedUpdate();
	        }
		}

		// 早送りした場合は、画面を暗転させる
		if( m_bSkipChara ) {
			float time = 0.3f;
			Singleton<TransitionManager>.I.FadeOut( 0f, time);
			yield return new WaitForSeconds( time );
			Singleton<TransitionManager>.I.FadeIn( 0f, time);
		}

		m_ObjGachaEffectCut02.gameObject.SetActive( false );
	}

	/// <summary>
	/// Shows one character shot per draw result in result order. m_bSkipChara is cleared first, so
	/// a skip raised during the earlier cut scenes does not end this sequence at once.
	/// </summary>
	private IEnumerator OpenGachaMultiEffectPage_CutScene_Desent()
	{
		m_bSkipChara = false;
		foreach(var order in m_GachaResult.order)
		{
			// A result counts as a new character when no present item shares its iId; otherwise it
			// takes the owned-character path, which shows a rune instead of the new and get
			// labels.
			var item = m_GachaResult.presentItems.Find(o=> o.iId == order.iId);
			var isNewChara = null == item;
			// The previous result's objects and effect are destroyed before the next shot is
			// built, so only one shot exists at a time; these fields are then set again below.
			Util.SafeDestroy(m_ObjGachaEffectCut03);
			Util.SafeDestroy(m_ObjGachaEffectRarity);
			Util.SafeDestroy(m_ObjRainbowRune);
			if(Singleton<EffectManager>.IsValid() && m_gachaEffect != null)
			{
				Singleton<EffectManager>.I.Destroy(m_gachaEffect, true);
				m_gachaEffect = null;
			}

			// レアリティ演出
			SetupEffectRarity (order.card.rarity,isNewChara);

			// キャラクターのアニメーションパス
			string animation3CName = string.Empty;
			string animation3SName;
			string animation3LName;
			// Legend results use fixed start and loop clips and leave the camera clip empty. New
			// characters use the card's appear motions for its weapon subtype, and owned ones use
			// the rune appear motions with subtype 0.
			if( order.IsLegend ) {
				animation3SName = "anm_00000038";
				animation3LName = "anm_00000039";
			} else if( isNewChara ) {
	            animation3SName = order.card.GetGachaApperStartMotion(order.card.WeaponSubType, CardModel.Param.JobStyleScene.Gacha);
	            animation3LName = order.card.GetGachaApperLoopMotion(order.card.WeaponSubType, CardModel.Param.JobStyleScene.Gacha);
				animation3CName = order.card.GetGachaApperCameraMotion(order.card.WeaponSubType, CardModel.Param.JobStyleScene.Gacha);
			} else {
	            animation3SName = order.card.GetMultiGachaRuneApperStartMotion(0, CardModel.Param.JobStyleScene.Gacha);
	            animation3LName = order.card.GetMultiGachaRuneApperLoopMotion(0, CardModel.Param.JobStyleScene.Gacha);
				animation3CName = order.card.GetMultiGachaRuneApperCameraMotion(0, CardModel.Param.JobStyleScene.Gacha);
			}

			string cutpath = order.IsLegend ? "OutGame/CharacterGacha/Prefabs/CharacterGacha_eleven_Cut03_Redcarpet.prefab" : "OutGame/CharacterGacha/Prefabs/CharacterGacha_eleven_Cut03.prefab";
			
			// Must run after SetupEffectRarity and before SetupPlayer, because SetupPlayer passes
			// m_ObjGachaEffectRarity to the character event and SetupBackLight searches this
			// prefab's children. The prefab is taken from m_assets.results by path.
			m_ObjGachaEffectCut03 = Instantiate( m_assets.results[cutpath].asset ) as GameObject;	
			m_ObjGachaEffectCut03.gameObject.SetActive( true );

			if( order.IsLegend ) {
				// Shaders are checked only for the red-carpet legend prefab.
				CharacterUtility.CheckShader( m_ObjGachaEffectCut03 );
			}

			// レジェンドキャラクター プレイヤー
			Player playerCut03 = SetupPlayer( order, isNewChara, m_ObjGachaEffectCut03.layer);
			// Places the character at the cut prefab's origin with unit scale and no rotation.
			playerCut03.transform.parent = m_ObjGachaEffectCut03.transform;
			playerCut03.transform.localPosition = Vector3.zero;
			playerCut03.transform.localScale = Vector3.one;
			playerCut03.transform.localRotation = Quaternion.identity;
			// Each clip is registered under its own name so that Play and CrossFadeQueued below
			// can refer to it by that name.
			playerCut03.animation.AddClip( Singleton<CharacterManager>.I.LoadCharacterAnimation( animation3SName ), animation3SName );
			playerCut03.animation.AddClip( Singleton<CharacterManager>.I.LoadCharacterAnimation( animation3LName ), animation3LName );
			playerCut03.gameObject.SetActive( true );
			if( playerCut03.HumanTransform != null ) {
				playerCut03.HumanTransform.gameObject.SetActive( true );
			}

			// 登場時にメタモルフォーゼの人型は非表示に
			if( isNewChara ) {
				playerCut03.SetVisibleMetamorphose( true );
			}

			// Plays the start clip once, then queues a cross-fade into the loop clip so the
			// character keeps moving after its entrance.
			playerCut03.animation.Stop();
			playerCut03.animation.Play( animation3SName );
			playerCut03.animation.CrossFadeQueued( animation3LName );

			// カメラ
			Animation camAnimaiton03 = m_ObjGachaEffectCut03.transform.FindChild( "gacha_cut03_camera" ).GetComponent<Animation>();
			// Camera motion plays only when a camera clip name exists, which excludes legend
			// results.
			if( camAnimaiton03 != null && !string.IsNullOrEmpty( animation3CName ) ) {
				camAnimaiton03.Stop();
				camAnimaiton03.Play( animation3CName );
			}

			// アニメーションを再生する.
			Animation anim03 = m_ObjGachaEffectCut03.GetComponentInChildren<Animation>();
			if( anim03 != null ) {
	            anim03.Play();
				while( anim03.isPlaying ) {
					if( m_bSkipChara ) {
						break;
					}
		            yield return new WaitForFixedUpdate();
		        }
				// This is reached while the animation is still playing only after a skip; the shot
				// is held for one more second and then stopped.
				if (anim03.isPlaying) {
		         	yield return new WaitForSeconds(1f);
					anim03.Stop();
				}
			}

			// A skip ends the whole sequence, so the remaining results are not shown.
			if( m_bSkipChara ) {
				break;
			}
		}
	}
    

	/// <summary>
	/// Builds the character for one result on the given layer with the default weapon for its
	/// weapon type. It attaches a GachaCharacterEvent that holds the rarity overlay, back light and
	/// optional effect, and returns the character inactive for the caller to set up and activate.
	/// </summary>
	private Player SetupPlayer(GachaExeModel.OrderItem order,bool isNewChara,int layer)
	{
        UnitModel.Param param = new UnitModel.Param
        {
            Card = order.card,
        };
		param.Weapon = WeaponModel.GetDefaultWeapon( param.Card.WeaponType );

		Player playerCut03 = Singleton<CharacterManager>.I.PopGachaCharacter( param, Vector3.zero, Quaternion.identity, layer );
		playerCut03.StateContext.SetState( null, true );
		// Owned characters get a rune model whose materials all switch to the rainbow-rune shader,
		// and their weapon is removed. New characters keep their weapon unless the result is a
		// legend.
		if( isNewChara == false) {
			//取得済みならルーンを出す
			var iid = ItemModel.GetModelPath( order.iId );
			m_ObjRainbowRune = Instantiate( Singleton<ResourceManager>.I.Load( iid ) ) as GameObject;
			if( m_ObjRainbowRune != null ) {
				foreach(Material m in m_ObjRainbowRune.GetComponentsInChildren<MeshRenderer>( true ).SelectMany( mr => mr.materials )) {
						m.shader = Shader.Find( "Custom/DropItems/RainbowRune" );
					}
				// Parenting waits until OnStart, so the rune attaches to the right-hand transform
				// once the player starts.
				playerCut03.OnStart = () => {
					m_ObjRainbowRune.transform.parent = playerCut03.AttachHandR;
					m_ObjRainbowRune.transform.localPosition = Vector3.zero;
					m_ObjRainbowRune.transform.localScale = Vector3.one;
					m_ObjRainbowRune.transform.localRotation = Quaternion.identity;
				};
			}
			playerCut03.CleanupWeapon();
		} else {
			if(order.IsLegend) {
				playerCut03.CleanupWeapon();
			}
		}
		
		var gachaEvent = playerCut03.gameObject.AddComponent<GachaCharacterEvent>();
		gachaEvent.ObjLogo = m_ObjGachaEffectRarity;
		gachaEvent.CId = param.Card.cId;
		// Left inactive here; the shot coroutine activates it after parenting it and adding its
		// clips.
		playerCut03.gameObject.SetActive( false );

		gachaEvent.ObjBackLight = SetupBackLight(param.Card.rarity);

		// 系統魔法のロール回転演出
		if( true == isNewChara && Refer.WeaponType.Orb == param.Card.WeaponType && Singleton<EffectManager>.IsValid() ) {
			m_gachaEffect = Singleton<EffectManager>.I.Create( 5308 );
            if( m_gachaEffect != null ) {
                m_gachaEffect.PlayDefault();
                m_gachaEffect.gameObject.SetActive( false );
                m_gachaEffect.Parent = playerCut03.SearchTransform( "Root", false );
                m_gachaEffect.LocalPosition = Vector3.zero;
                m_gachaEffect.LocalRotation = Quaternion.identity;
                m_gachaEffect.LocalScale = Vector3.one;

				gachaEvent.ObjGachaEffect = m_gachaEffect.gameObject;
			}
		}
		return playerCut03;
	}

	/// <summary>
	/// Hides all three back-light groups and returns the one matching the rarity, still hidden:
	/// rarity 1 or 2 gives star02, rarity 3 gives star03, and 4 or any other value, such as 0 or 5,
	/// gives star04.
	/// </summary>
	private GameObject SetupBackLight(int rarity)
	{
		Transform lightGroup1 = m_ObjGachaEffectCut03.transform.FindChild( "light_back_star02" );
		Transform lightGroup2 = m_ObjGachaEffectCut03.transform.FindChild( "light_back_star03" );
		Transform lightGroup3 = m_ObjGachaEffectCut03.transform.FindChild( "light_back_star04" );

		// If any group is missing from the cut prefab, null is returned and no light is hidden.
		if (!lightGroup1 || !lightGroup2 || !lightGroup3) return null;
		lightGroup1.gameObject.SetActive(false);
		lightGroup2.gameObject.SetActive(false);
		lightGroup3.gameObject.SetActive(false);

		switch(rarity)
		{
			case 1:	
				return lightGroup1.gameObject;
			case 2:	
				return lightGroup1.gameObject;
			case 3:	
				return lightGroup2.gameObject;
			case 4:	
				return lightGroup3.gameObject;
			default:
				return lightGroup3.gameObject;
		}
	}

	private void SetupEffectRarity(int rarity,bool isNewChara)
	{
        // The overlay is scaled by the UI height ratio and stays hidden; SetupPlayer then passes
        // it to the character event.
        m_ObjGachaEffectRarity = Instantiate( m_assets.results[pathGachaEffectRarity].asset ) as GameObject;
		m_ObjGachaEffectRarity.transform.localScale *= Singleton<UIManager>.I.DefaultPerActiveHeightRatio;
		m_ObjGachaEffectRarity.gameObject.SetActive( false );

		GameObject objRarity01 = m_ObjGachaEffectRarity.transform.FindChild("star_01").gameObject;
		GameObject objRarity02 = m_ObjGachaEffectRarity.transform.FindChild("star_02").gameObject;
		GameObject objRarity03 = m_ObjGachaEffectRarity.transform.FindChild("star_03").gameObject;
		GameObject objRarity04 = m_ObjGachaEffectRarity.transform.FindChild("star_04").gameObject;
		GameObject objRarity05 = m_ObjGachaEffectRarity.transform.FindChild("star_05").gameObject;

		GameObject objRarityRainbowLune = m_ObjGachaEffectRarity.transform.FindChild("rainbow_lune").gameObject;
		GameObject objRarityRainbowHighLune = m_ObjGachaEffectRarity.transform.FindChild("rainbow_highlune").gameObject;
		GameObject objRarityRainbowStarLune = m_ObjGachaEffectRarity.transform.FindChild("raobow_starlune").gameObject;

		GameObject objRarityNew = m_ObjGachaEffectRarity.transform.FindChild("new").gameObject;
		GameObject objRarityGet = m_ObjGachaEffectRarity.transform.FindChild("get").gameObject;

		// Every marker is cleared first, so each case below turns on exactly one star or rune
		// object.
		objRarity01.SetActive(false);
		objRarity02.SetActive(false);
		objRarity03.SetActive(false);
		objRarity04.SetActive(false);
		objRarity05.SetActive(false);
		objRarityRainbowLune.SetActive(false);
		objRarityRainbowHighLune.SetActive(false);
		objRarityRainbowStarLune.SetActive(false);

		// New characters get the star for their rarity plus the new and get labels; owned ones get
		// a rune and no labels. For example, an owned rarity 1 or 2 gets rainbow_lune, 3 gets
		// rainbow_highlune, and 4 or higher gets the star rune.
		switch (rarity) {
			case 1:
				if (isNewChara) {
					objRarity01.SetActive(true);
				objRarityNew.SetActive(true);
				objRarityGet.SetActive(true);
				} else {
					objRarityRainbowLune.SetActive(true);
				objRarityNew.SetActive (false);
				objRarityGet.SetActive (false);
				}
				break;
			case 2:
				if (isNewChara) {
					objRarity02.SetActive(true);
				objRarityNew.SetActive (true);
				objRarityGet.SetActive (true);
				} else {
					objRarityRainbowLune.SetActive(true);
				objRarityNew.SetActive (false);
				objRarityGet.SetActive (false);
				}
				break;
			case 3:
				if (isNewChara) {
					objRarity03.SetActive(true);
				objRarityNew.SetActive (true);
				objRarityGet.SetActive (true);
				} else {
					objRarityRainbowHighLune.SetActive(true);
				objRarityNew.SetActive (false);
				objRarityGet.SetActive (false);
				}
				break;
			case 4:
				if (isNewChara) {
					objRarity04.SetActive(true);
				objRarityNew.SetActive (true);
				objRarityGet.SetActive (true);
				} else {
					objRarityRainbowStarLune.SetActive(true);
				objRarityNew.SetActive (false);
				objRarityGet.SetActive (false);
				}
				break;
			default:
				if (isNewChara) {
					objRarity05.SetActive(true);
				objRarityNew.SetActive (true);
				objRarityGet.SetActive (true);
				} else {
					objRarityRainbowStarLune.SetActive(true);
				objRarityNew.SetActive (false);
				objRarityGet.SetActive (false);
				}
				break;
		}
	}

	
	// Private Method
	//===============================================================
    /// <summary>
    /// マルチガチャリザルト
    /// </summary>
    private void OpenGachaResultMultiPage()
    {
		// Runs the result-page sequence as a coroutine so it can wait on the fade.
		StartCoroutine (OpenGachaResultMultiPage_Impl ());
	}
    /// <summary>
    /// マルチガチャリザルト
    /// </summary>
    private IEnumerator OpenGachaResultMultiPage_Impl()
    {
		// FrontalCollider acts as a busy flag here: it stays set through the transition and is
		// cleared by the later callbacks.
		Singleton<UIManager>.I.CommonUI.FrontalCollider = true;
		m_PageActing.SetActive( false );

		float time = 0.3f;
		Singleton<TransitionManager>.I.FadeOut( 0f, time) ;
		yield return new WaitForSeconds( time );
		
		// The effect coroutines are stopped before their objects are destroyed below.
		StopCoroutine( "OpenGachaMultiEffectPage_Impl" );
		StopCoroutine( "OpenGachaMultiEffectPage_CutScene_Desent" );
		
		if( m_ObjGachaEffectCut01 != null ) {
			Destroy( m_ObjGachaEffectCut01 );
			m_ObjGachaEffectCut01 = null;
		}
		if( m_ObjGachaEffectCut02 != null ) {
			Destroy( m_ObjGachaEffectCut02 );
			m_ObjGachaEffectCut02 = null;
		}
		if( m_ObjGachaEffectCut03 != null ) {
			Destroy( m_ObjGachaEffectCut03 );
			m_ObjGachaEffectCut03 = null;
		}
		if( m_ObjGachaEffectRarity != null ) {
			Destroy( m_ObjGachaEffectRarity );
			m_ObjGachaEffectRarity = null;
		}

		// Every spawned player goes back to CharacterManager and every weapon is destroyed before
		// the lists are cleared; null sub-weapons are skipped.
		m_Players.ForEach( x=> { Singleton<CharacterManager>.I.DePopCharacter( x, true ); } );
		m_Players.Clear();
		foreach( var weapon in m_Weapons ) {
			Destroy( weapon.gameObject );
		}
		m_Weapons.Clear();
		foreach( var weapon in m_SubWeapons ) {
			if (weapon != null) {
				Destroy( weapon );
			}
		}
		m_SubWeapons.Clear();

		// メモリ解放するためにインゲームを手動で破棄
		if( Singleton<EffectManager>.IsValid() && m_gachaEffect != null ) {
			Singleton<EffectManager>.I.Destroy( m_gachaEffect, true );
			m_gachaEffect = null;
		}

		// アンロード
		if(m_PathCharaEffect != null) {
			// Unloads only when there are paths, then empties the list so a second call unloads
			// nothing; a garbage collection follows.
			if (0 < m_PathCharaEffect.Count) {
				Singleton<ResourceManager>.I.Unload( m_PathCharaEffect, this );
			}
			m_PathCharaEffect.Clear();
		}

		Util.GCCollect();
		
		m_ObjGachaBG.SetActive( true );
		Singleton<OutGameManager>.I.Menu.CloseBottomMenu();
		
		// アニメーションを再生する.
		m_AnimGachaBG.Play("loop");
		// The result panel is loaded from Resources and placed under this UI at its origin.
		GameObject resultObject = Instantiate( Resources.Load( "UI/Prefabs/Gacha/UI_GachaCharaResultMulti" ) ) as GameObject;
		resultObject.transform.parent = this.transform;
		resultObject.transform.localPosition = Vector3.zero;
		resultObject.transform.localScale = Vector3.one;
		resultObject.transform.localRotation = Quaternion.identity;
		
		UI_GachaCharaResultMulti charaResult = resultObject.GetComponent<UI_GachaCharaResultMulti>();
		charaResult.Owner = this;
		
		// Reloads gacha info for the current type and id. Only when that finishes does it destroy
		// the result panel, clear the busy flag and reopen the gacha page.
		Action BackToTop = () => {
			RequestGachaInfo(m_mainGachaType,selectGachaId, () => {
				Destroy(resultObject);
				Singleton<UIManager>.I.CommonUI.FrontalCollider = false;
				OpenCharaGachaPage( m_mainGachaType,selectGachaId );
				});
		};

		// The panel's answer is ignored while the busy flag is set. Otherwise the flag is set,
		// true draws again with selectGachaMaster and false returns to the gacha page.
		charaResult.Open( m_GachaResult, delegate(bool ret) {
			if (Singleton<UIManager>.I.CommonUI.FrontalCollider) {
				return; // 連打されていたら待つ
			}
			Singleton<UIManager>.I.CommonUI.FrontalCollider = true;

			// OKならもう一回
			if (ret) {
				bool hasPurchased = false;
				// The local hasPurchased records whether a purchase happened during this draw
				// request; the failure branch reads it.
				m_PurchasedCallback = (bool purchased) => {
					hasPurchased = purchased;
					if (!purchased || selectGachaMaster == null) {
						return;
					}
				};
				// On failure with shouldReload it returns to the top. On failure after a purchase
				// it refreshes the campaign master, then updates the remaining counts or returns
				// to the top if the refresh fails. On success it destroys the panel. Every path
				// except the reload one then refreshes the crystal count.
				RequestCharaGacha(
					selectGachaMaster,
					(bool b, bool shouldReload) => {
						Singleton<UIManager>.I.CommonUI.FrontalCollider = false;
						if (!b) {
							if (shouldReload) {
								BackToTop.Invoke();
								return;
							} else if (hasPurchased) {
								// 購入はしたが、リストア失敗したので
								// キャンペーン情報のみ更新して、表示を更新する
								UpdateSelectedCharaGachaMaster((bool success) => {
									if (success) {
										// キャンペーンガチャの残り回数を更新し、回数超過、回数0の場合表示を切り替える
										charaResult.UpdateCampaignInfo(selectGachaMaster.campaignGachaInfo);
									} else {
										BackToTop.Invoke();
									}
								});
							}
						}else {
							Destroy(resultObject);
						}
						charaResult.RefreshCrystalNum (selectGachaMaster);
					}
				);
			}
			else {
				BackToTop.Invoke();
			}
		}
		);
	}

	// ****************************
	// KR一回おまけガチャ
	private void RequestOncePurchaseCharaGachaKr()
	{
		// アイテム購入後一回ガチャ実行
		Action BuyItemThenExeGacha = ()=>{
			// Builds a zero-crystal master from the once-purchase info and makes it the selected
			// master before drawing. Nothing happens if the info is missing or its gacha id is not
			// positive, and the draw callback is empty.
			if( oncePurchaseInfoKr != null && oncePurchaseInfoKr.gachaId > 0 )
			{
				GachaMaster master = new GachaMaster();
				master.crystalNum = 0;
				master.id = oncePurchaseInfoKr.gachaId;
				master.productId = oncePurchaseInfoKr.productId;
				master.num = oncePurchaseInfoKr.num;
				selectGachaMaster = master;
				RequestCharaGacha(master,(bool b,bool shouldReload)=>{});
			}
		};

		// A birthday must be set before buying. If it is empty, the input dialog opens, and the
		// draw runs only if a birthday exists once the dialog closes; otherwise a warning dialog
		// appears.
		if( string.IsNullOrEmpty( Singleton<GlobalDataManager>.I.m_Player.info.birthday ) )
		{
			// 誕生日が登録されていなかったら登録させる
			GameObject birthDayObj = Instantiate( Resources.Load( "UI/Prefabs/UI_InputBirthday" ) ) as GameObject;
			birthDayObj.transform.parent = Singleton<UIManager>.I.SystemGUICamera.transform;
			birthDayObj.transform.SetLocalPositionZero();
			birthDayObj.transform.SetLocalScaleOne();
			
			UI_InputBirthday birthDay = birthDayObj.GetComponent<UI_InputBirthday>();
			if( birthDay != null ) {
				birthDay.Setup();
				birthDay.m_OnClose = (bool bRegister)=>{
					Destroy( birthDayObj );
					if(string.IsNullOrEmpty( Singleton<GlobalDataManager>.I.m_Player.info.birthday ))
					{
						string msgSuccess = Singleton<MessageManager>.I.GetMessage (Message.Common_msg.SYS_WARN_BIRTHDAY_TO_BUY);
						Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.OK, msgSuccess);
					}else
					{
						BuyItemThenExeGacha();
					}
				};
			}
		}
		else
		{
			BuyItemThenExeGacha();
		}
	}

	private void OnBuyOncePurchaseItemKr(string productId)
	{
		// An empty product id means no purchase, so the busy flag is cleared and nothing is sent.
		if( string.IsNullOrEmpty( productId ) ) {
			Singleton<UIManager>.I.CommonUI.FrontalCollider = false;
			return;
		}

		if( Singleton<ShopReceiver>.IsValid() ) {
			// Detaches the shop callback before the server request is made.
			Singleton<ShopReceiver>.I.m_OnBuyOncePurchaseItemKr = null;
		}

		Singleton<UIManager>.I.CommonUI.FrontalCollider = true;

		GachaExeSendParam sendParam = GachaExeSendParam.CreateOncePurchaseItemKr( oncePurchaseInfoKr.gachaId, productId );
		Singleton<NetworkManager>.I.Request<GachaExeSendParam, GachaExeModel>(GachaExeModel.URL, sendParam,
                (GachaExeModel ret) => {
			App.Network.Error err = ret.Error;
			// On error the user can retry, which calls this method again with the same product id,
			// or move to the fatal scene.
			if( err != App.Network.Error.None ) {
                // エラー発生
                Singleton<UIManager>.I.CommonUI.FrontalCollider = false;
				Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.YesNo, ret.Error, (Dialog.Result sel)=> {
					if( sel == Dialog.Result.Yes ) {
						OnBuyOncePurchaseItemKr( productId );
					} else {
						SceneManager.ChangeOutGame(OutGameManager.Scene.Fatal);
					}
				});
				return;
			}

			// Stores the draw result, then calls onExeGachaCompleteKr, if it is set, to continue
			// the presentation.
			m_GachaResult = ret.result;

			// 購入後、ガチャ進行
			if( onExeGachaCompleteKr != null ) {
				onExeGachaCompleteKr();
			}
        }, string.Empty);
	}

	/// <summary>
	/// Builds purchase info from the once-purchase product and checks availability at once. It then
	/// starts the native purchase, or closes this UI if the purchase is not allowed.
	/// </summary>
	private void SendCanPurchaseOncePurchaseKr()
	{
		UserPurchaseItemListModel.Param.Info info = new UserPurchaseItemListModel.Param.Info();
		info.name = oncePurchaseInfoKr.productName;
		info.productId = oncePurchaseInfoKr.productId;
		Action onComplete= () => {
			UserCanPurchaseSendParam sendParam = new UserCanPurchaseSendParam(); 
			sendParam.productId = info.productId;
			ValidateRequestPurchase(sendParam, (bool bEnable) => {
				if( bEnable ) {
					RequestPurchaseOncePurchaseKr(info);
				} else {
					Close();
				}
			} );
		};
		onComplete();
	}
	private void RequestPurchaseOncePurchaseKr(UserPurchaseItemListModel.Param.Info info)
	{
		Singleton<UIManager>.I.CommonUI.FrontalCollider = true;

		// Passes the native side everything after the first '=' of the session token, so 'sid=abc'
		// becomes 'abc'; a token with no '=' is passed whole.
		string token = Singleton<NetworkManager>.I.m_Token;
		int index = token.IndexOf( '=' );
		if( index >= 0 ) {
			token = token.Substring( index + 1 );
		}
		NetworkNative.setSidToken( token );

		string host = NetworkManager.APP_HOST;
		// Only one trailing slash is removed from the host.
		if( host.EndsWith( "/" ) ) {
			host = host.Substring( 0, host.Length - 1 );
		}
		NetworkNative.setHost( host );

		Native.RequestPurchase( info.name, info.productId, itemPurchaseUrlKr, m_UserIdHash );
	}

	// 一回まで購入できるガチャが購入可能か問い合わせる
	private void ValidateRequestPurchase(UserCanPurchaseSendParam sendParam, Action<bool> onComplete)
	{
		// 確認
		ValidateRequestPurchase_InputParentalPassword(sendParam, onComplete);
	}

	private void ValidateRequestPurchase_InputParentalPassword(UserCanPurchaseSendParam sendParam, Action<bool> onComplete)
	{
		// With a parental lock set, only a successful entry sends the request, with the entered
		// password attached; any other result reports false. Without a lock, the request is sent
		// directly.
		if( Singleton<GlobalDataManager>.I.m_Player.info.IsParentPassSet ) {	// ペアレンタルロック設定済み
			GameObject uiObject = Instantiate( Resources.Load( "UI/Prefabs/UI_ParentalLock" ) ) as GameObject;
			uiObject.transform.parent = Singleton<UIManager>.I.CommonUI.m_ObjectLayer[(int)CommonUI.Layer.Dialog].transform;
			uiObject.transform.SetLocalPositionZero();
			uiObject.transform.SetLocalScaleOne();
			UI_ParentalLock parentalLock = uiObject.GetComponent<UI_ParentalLock>();
			parentalLock.Open( UI_ParentalLock.Type.Auth );
			parentalLock.m_OnClose = (bool success,string password)=>{
				if(success) {
					sendParam.safetyLockPassword = password;
					ValidateRequestPurchase_Request(sendParam, onComplete);
				} else {
					onComplete(false);
				}
			};
		} else {
			ValidateRequestPurchase_Request(sendParam, onComplete);
		}
	}
}
