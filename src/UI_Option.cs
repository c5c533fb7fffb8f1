/*
 * Runs an options screen. Open first calls SetupLocalizeKr, which rewrites labels into Korean,
 * moves widgets and creates the extra groups. Open then copies the stored config and player flags
 * into sliders, toggles and two-choice button pairs. OnButton receives presses by GameObject name,
 * writes the new choice into the GlobalDataManager config or player info, and updates the visuals
 * through SwitchButton. Every press ends with UpdateScreenCursors. Slider callbacks write straight
 * to the config or the sound manager. Stopper and stored-building changes wait for a server reply
 * before local state changes. OnDestroy saves the config if the manager still exists.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UI_Option : MonoBehaviour
{
	/// <summary>
	/// Places the cursor for the friend-icon, minimap and skill-button pairs. Each uses its stored
	/// side when set and falls back to handedness when the side is Unknown. The friend icon and
	/// minimap follow the dominant hand, while the skill button goes to the other side. Example:
	/// handedness R with skillButtonPos Unknown makes isSkillButtonRight false, so the cursor sits
	/// on the L sprite.
	/// </summary>
	private void UpdateScreenCursors()
	{
		// The initial true is always replaced by one of the two branches below.
		bool isFriendIconRight = true;
		if (Singleton<GlobalDataManager>.I.m_Config.friendIcon == ConfigModel.Param.FriendIconPos.Unknown)
		{
			isFriendIconRight = (Singleton<GlobalDataManager>.I.m_Config.handednessType == ConfigModel.Param.HandednessType.R);
		}
		else
		{
			isFriendIconRight = (Singleton<GlobalDataManager>.I.m_Config.friendIcon == ConfigModel.Param.FriendIconPos.R);
		}
		this.SwitchButton(isFriendIconRight, this.m_SpriteFriendIconPosR, this.m_SpriteFriendIconPosL, this.m_SpriteFriendIconCursor);
		bool isMiniMapRight = true;
		if (Singleton<GlobalDataManager>.I.m_Config.miniMap == ConfigModel.Param.MiniMapPos.Unknown)
		{
			isMiniMapRight = (Singleton<GlobalDataManager>.I.m_Config.handednessType == ConfigModel.Param.HandednessType.R);
		}
		else
		{
			isMiniMapRight = (Singleton<GlobalDataManager>.I.m_Config.miniMap == ConfigModel.Param.MiniMapPos.R);
		}
		this.SwitchButton(isMiniMapRight, this.m_SpriteMiniMapPosR, this.m_SpriteMiniMapPosL, this.m_SpriteMiniMapCursor);
		bool isSkillButtonRight = true;
		if (Singleton<GlobalDataManager>.I.m_Config.skillButtonPos == ConfigModel.Param.SkillButtonPos.Unknown)
		{
			// The comparison is inverted: a right-handed player gets the skill button on the left,
			// which matches what Button Handedness R stores in OnButton.
			isSkillButtonRight = (Singleton<GlobalDataManager>.I.m_Config.handednessType != ConfigModel.Param.HandednessType.R);
		}
		else
		{
			isSkillButtonRight = (Singleton<GlobalDataManager>.I.m_Config.skillButtonPos == ConfigModel.Param.SkillButtonPos.R);
		}
		// SetupLocalizeKr may fill these skill-button sprites when it creates groupSkillButton,
		// and Open calls it before reaching here.
		this.SwitchButton(isSkillButtonRight, this.m_SpriteSkillButtonPosR, this.m_SpriteSkillButtonPosL, this.m_SpriteSkillButtonCursor);
	}

	private void UpdateHelperCursor()
	{
		// Any value other than Up puts the cursor on the Down sprite.
		bool isHelperUp = Singleton<GlobalDataManager>.I.m_Config.noHelperLocation == ConfigModel.Param.NoHelperLocation.Up;
		this.SwitchButton(isHelperUp, this.m_SpriteNoHelperLocationUp, this.m_SpriteNoHelperLocationDown, this.m_SpriteNoHelperLocationCursor);
	}

	/// <summary>
	/// Sets Korean label text and re-lays out the panels. Each label is found by a hierarchy path
	/// under a known root, and a missing child is skipped, so renaming a child in the prefab only
	/// leaves that label unchanged. This runs on every Open. The text assignments can repeat
	/// harmlessly, and the three created groups are guarded by null checks so repeated opens reuse
	/// them.
	/// </summary>
	private void SetupLocalizeKr()
	{
		// These layout values apply to the out-of-game arrangement; Open later sets bg.height to
		// 490 and groupQualityFPS Y to -337 when in game.
		this.bg.GetComponent<UIWidget>().height = 865;
		// The stopper and parent groups are hidden here on every open, and no later step in Open
		// shows them again.
		this.groupStopper.SetActive(false);
		this.groupParent.SetActive(false);
		this.groupQualityFPS.transform.SetLocalPositionY(-400f);
		this.buttonAccount.transform.SetLocalPositionY(-585f);
		this.buttonCache.transform.SetLocalPositionY(-585f);
		this.groupCoopPartyFollow.transform.SetLocalPositionY(-775f);
		// FindChild takes a slash-separated path relative to bg; a null result skips the
		// assignment.
		Transform child = this.bg.transform.FindChild("Sprite Frame/Label Title");
		if (child != null)
		{
			child.GetComponent<UILabel>().text = "옵션";
		}
		child = this.bg.transform.FindChild("Button Sound/Label");
		if (child != null)
		{
			child.GetComponent<UILabel>().text = "사운드 설정";
		}
		child = this.bg.transform.FindChild("Button Camera/Label");
		if (child != null)
		{
			child.GetComponent<UILabel>().text = "카메라 설정";
		}
		child = this.bg.transform.FindChild("Button Quality/Label");
		if (child != null)
		{
			child.GetComponent<UILabel>().text = "그래픽 설정";
		}
		child = this.bg.transform.FindChild("Button Screen/Label");
		if (child != null)
		{
			child.GetComponent<UILabel>().text = "배틀 화면 설정";
		}
		child = this.bg.transform.FindChild("Button Helper/Label");
		if (child != null)
		{
			child.GetComponent<UILabel>().text = "헬퍼 선택 설정";
		}
		child = this.bg.transform.FindChild("Button Town/Label");
		if (child != null)
		{
			child.GetComponent<UILabel>().text = "타운 설정";
		}
		child = this.bg.transform.FindChild("Group Quality FPSS/Label Title");
		if (child != null)
		{
			child.GetComponent<UILabel>().text = "소비 전력";
		}
		child = this.bg.transform.FindChild("Group Quality FPSS/Label Low");
		if (child != null)
		{
			child.GetComponent<UILabel>().text = "에너지 절약";
		}
		child = this.bg.transform.FindChild("Group Quality FPSS/Label High");
		if (child != null)
		{
			child.GetComponent<UILabel>().text = "고 퀄리티";
		}
		child = this.bg.transform.FindChild("Button Account/Label");
		if (child != null)
		{
			child.GetComponent<UILabel>().text = "계정 설정";
		}
		child = this.bg.transform.FindChild("Button Cache/Label");
		if (child != null)
		{
			child.GetComponent<UILabel>().text = "캐시 지우기";
		}
		child = this.m_SubOptionSound.transform.FindChild("Label Title");
		if (child != null)
		{
			child.GetComponent<UILabel>().text = "사운드 설정";
		}
		child = this.m_SubOptionSound.transform.FindChild("BGM/Label (bgm)");
		if (child != null)
		{
			child.GetComponent<UILabel>().text = "BGM 볼륨";
		}
		child = this.m_SubOptionSound.transform.FindChild("SE/Label (se)");
		if (child != null)
		{
			child.GetComponent<UILabel>().text = "SE 볼륨";
		}
		child = this.m_SubOptionSound.transform.FindChild("Voice/Label (voice)");
		if (child != null)
		{
			child.GetComponent<UILabel>().text = "음성 볼륨";
		}
		child = this.m_SubOptionCamera.transform.FindChild("Label Title");
		if (child != null)
		{
			child.GetComponent<UILabel>().text = "카메라 설정";
		}
		child = this.m_SubOptionCamera.transform.FindChild("Camera Rotate/Label");
		if (child != null)
		{
			child.GetComponent<UILabel>().text = "카메라의 회전";
		}
		child = this.m_SubOptionCamera.transform.FindChild("Camera Rotate/Label/Desc");
		if (child != null)
		{
			child.GetComponent<UILabel>().text = "적을 타겟팅 할 때\n카메라를 정면으로 돌립니다.\n\n [대]의 경우는 대상을 타겟해제 한 후에도\n방향을 그대로 유지합니다.";
		}
		// The children of this root hold the option labels for the rotate slider.
		child = this.m_SubOptionCamera.transform.FindChild("Camera Rotate/BorderLabelRoot");
		if (child != null)
		{
			// Enumerating a Transform yields its direct children typed as object, which is why
			// each one is cast.
			foreach (object borderItem in child)
			{
				Transform borderTransform = (Transform)borderItem;
				UILabel borderLabel = borderTransform.GetComponent<UILabel>();
				string sourceText = borderLabel.text;
				if (sourceText != null)
				{
					// Only text matching one of these Japanese cases is rewritten. Any other text
					// is left as is, including a label already converted on an earlier Open.
					switch (sourceText)
					{
					case "なし":
						borderLabel.text = "없음";
						break;
					case "小":
						borderLabel.text = "소";
						break;
					case "中":
						borderLabel.text = "중";
						break;
					case "大":
						borderLabel.text = "대";
						break;
					}
				}
			}
		}
		child = this.m_SubOptionCamera.transform.FindChild("Camera LookAt/Label");
		if (child != null)
		{
			child.GetComponent<UILabel>().text = "타켓에 향함";
		}
		child = this.m_SubOptionCamera.transform.FindChild("Camera LookAt/Label/Desc");
		if (child != null)
		{
			child.GetComponent<UILabel>().text = "적을 타겟팅 했을 때\n카메라의 주 시점을 타겟쪽으로 향하게 합니다.";
		}
		// Uses the same four-way mapping as the rotate slider labels above.
		child = this.m_SubOptionCamera.transform.FindChild("Camera LookAt/BorderLabelRoot");
		if (child != null)
		{
			foreach (object borderItem in child)
			{
				Transform borderTransform = (Transform)borderItem;
				UILabel borderLabel = borderTransform.GetComponent<UILabel>();
				string sourceText = borderLabel.text;
				if (sourceText != null)
				{
					switch (sourceText)
					{
					case "なし":
						borderLabel.text = "없음";
						break;
					case "小":
						borderLabel.text = "소";
						break;
					case "中":
						borderLabel.text = "중";
						break;
					case "大":
						borderLabel.text = "대";
						break;
					}
				}
			}
		}
		child = this.m_SubOptionCamera.transform.FindChild("CameraShake/Label");
		if (child != null)
		{
			child.GetComponent<UILabel>().text = "카메라 진동";
		}
		child = this.m_SubOptionCamera.transform.FindChild("CameraZoom/Label");
		if (child != null)
		{
			child.GetComponent<UILabel>().text = "카메라 줌 인";
		}
		child = this.m_SubOptionCamera.transform.FindChild("CameraZoom/CameraAttackHitZoomIn/Label");
		if (child != null)
		{
			child.GetComponent<UILabel>().text = "공격 시 줌 인";
		}
		child = this.m_SubOptionCamera.transform.FindChild("CameraZoom/CameraAttackHitZoomIn/Label/Desc");
		if (child != null)
		{
			child.GetComponent<UILabel>().text = "적에게 공격 명중 시\n카메라가 자동적으로 줌 인됩니다";
		}
		child = this.m_SubOptionCamera.transform.FindChild("Camera DefaultDistance/Label");
		if (child != null)
		{
			child.GetComponent<UILabel>().text = "초기 카메라 위치";
		}
		// The distance labels use their own two-entry mapping.
		child = this.m_SubOptionCamera.transform.FindChild("Camera DefaultDistance/BorderLabelRoot");
		if (child != null)
		{
			foreach (object borderItem in child)
			{
				Transform borderTransform = (Transform)borderItem;
				UILabel borderLabel = borderTransform.GetComponent<UILabel>();
				string sourceText = borderLabel.text;
				if (sourceText != null)
				{
					switch (sourceText)
					{
					case "近い":
						borderLabel.text = "가깝게";
						break;
					case "遠い":
						borderLabel.text = "멀게";
						break;
					}
				}
			}
		}
		child = this.m_SubOptionQuality.transform.FindChild("Label Title");
		if (child != null)
		{
			child.GetComponent<UILabel>().text = "그래픽 설정";
		}
		child = this.m_SubOptionQuality.transform.FindChild("Group Mode/Button Graphics Mode Performance/Label");
		if (child != null)
		{
			child.GetComponent<UILabel>().text = "간이 표시";
		}
		child = this.m_SubOptionQuality.transform.FindChild("Group Mode/Button Graphics Mode Quality/Label");
		if (child != null)
		{
			child.GetComponent<UILabel>().text = "전체보기";
		}
		child = this.m_SubOptionQuality.transform.FindChild("Group Mode/ModeDescLabel");
		if (child != null)
		{
			child.GetComponent<UILabel>().text = "간이 표시 모드는\n일부 화면 효과와 이펙트를 생략하고\n표시와 계산의 부하를 억제합니다.";
		}
		child = this.m_SubOptionQuality.transform.FindChild("Group Low MultiMode/Label (Low MultiMode)");
		if (child != null)
		{
			child.GetComponent<UILabel>().text = "협력 배틀 연출";
		}
		child = this.m_SubOptionQuality.transform.FindChild("Group Low MultiMode/Label (Low MultiMode Text)");
		if (child != null)
		{
			child.GetComponent<UILabel>().text = "OFF를 선택하면 \n협력 퀘스트의 일부 연출이 생략되어 \n쾌적한 플레이가 가능합니다.";
		}
		// This height is overwritten later in Open by the isMA branch (1175 or 1050) and, in game,
		// possibly by the friend-icon position.
		this.m_SubOptionScreen.GetComponent<UISprite>().height = 1050;
		this.m_SubOptionScreen.transform.SetLocalPositionY(525f);
		child = this.m_SubOptionScreen.transform.FindChild("Label Title");
		if (child != null)
		{
			child.GetComponent<UILabel>().text = "배틀 화면 설정";
		}
		// Each screen entry is centred by setting its local X to 0, and its title is rewritten
		// only if the title child exists.
		child = this.m_SubOptionScreen.transform.FindChild("Screen Skill CutIn");
		if (child != null)
		{
			child.SetLocalPositionX(0f);
			Transform titleTransform = child.transform.FindChild("Label Title");
			if (titleTransform != null)
			{
				titleTransform.GetComponent<UILabel>().text = "스킬 컷인";
			}
		}
		child = this.m_SubOptionScreen.transform.FindChild("Screen AggregateDamage");
		if (child != null)
		{
			child.SetLocalPositionX(0f);
			Transform titleTransform = child.transform.FindChild("Label Title");
			if (titleTransform != null)
			{
				titleTransform.GetComponent<UILabel>().text = "총 데미지 표시";
			}
		}
		child = this.m_SubOptionScreen.transform.FindChild("Screen VisibleWeakResist");
		if (child != null)
		{
			child.SetLocalPositionX(0f);
			Transform titleTransform = child.transform.FindChild("Label Title");
			if (titleTransform != null)
			{
				titleTransform.GetComponent<UILabel>().text = "약점/내성 표시하기";
			}
		}
		child = this.m_SubOptionScreen.transform.FindChild("Screen AggregateDamageDigit");
		if (child != null)
		{
			child.SetLocalPositionX(0f);
		}
		child = this.m_SubOptionScreen.transform.FindChild("Screen AggregateCriticalDamage");
		if (child != null)
		{
			child.SetLocalPositionX(0f);
		}
		child = this.groupFriendIcon.transform.FindChild("Label");
		if (child != null)
		{
			child.GetComponent<UILabel>().text = "아군 아이콘 위치";
		}
		child = this.groupFriendIcon.transform.FindChild("Button FriendIcon R/Label");
		if (child != null)
		{
			child.GetComponent<UILabel>().text = "오른쪽";
		}
		child = this.groupFriendIcon.transform.FindChild("Button FriendIcon L/Label");
		if (child != null)
		{
			child.GetComponent<UILabel>().text = "왼쪽";
		}
		child = this.groupMiniMap.transform.FindChild("Label");
		if (child != null)
		{
			child.GetComponent<UILabel>().text = "미니맵 위치";
		}
		child = this.groupMiniMap.transform.FindChild("Button MiniMap R/Label");
		if (child != null)
		{
			child.GetComponent<UILabel>().text = "오른쪽";
		}
		child = this.groupMiniMap.transform.FindChild("Button MiniMap L/Label");
		if (child != null)
		{
			child.GetComponent<UILabel>().text = "왼쪽";
		}
		// The skill button toggle is created once from a resource prefab and parented under the
		// screen panel. Its UIButtonMessage targets this object, so presses are sent here.
		if (this.skillButtonObj == null)
		{
			this.skillButtonObj = (UnityEngine.Object.Instantiate(Resources.Load("UI/Prefabs/UI_KR/Screen Skill Button")) as GameObject);
			this.skillButtonObj.transform.parent = this.m_SubOptionScreen.transform;
			this.skillButtonObj.transform.SetLocalPosition(0f, -778f, 0f);
			// Setting transform.parent keeps the world transform, so the local scale is reset to
			// one to undo the parent's scale.
			this.skillButtonObj.transform.SetLocalScaleOne();
			// This replaces any toggle assigned in the inspector with the one from the created
			// prefab.
			this.m_ToggleScreenSkillButton = this.skillButtonObj.transform.FindChild("Toggle Screen Skill Button").GetComponent<UI_Toggle>();
			if (this.m_ToggleScreenSkillButton != null)
			{
				this.m_ToggleScreenSkillButton.SetValid(Singleton<GlobalDataManager>.I.m_Config.IsValidSkillButton);
				this.m_ToggleScreenSkillButton.GetComponent<UIButtonMessage>().target = base.gameObject;
			}
		}
		if (this.groupSkillButton == null)
		{
			this.groupSkillButton = (UnityEngine.Object.Instantiate(Resources.Load("UI/Prefabs/UI_KR/Group SkillButton")) as GameObject);
			this.groupSkillButton.transform.parent = this.m_SubOptionScreen.transform;
			this.groupSkillButton.transform.SetLocalPosition(0f, -880f, 0f);
			this.groupSkillButton.transform.SetLocalScaleOne();
			// The skill button side sprites and cursor are taken from the created group by child
			// name; UpdateScreenCursors and UpdateSkillButtonSpriteKr rely on them.
			this.m_SpriteSkillButtonPosR = this.groupSkillButton.transform.FindChild("Button SkillButton R").GetComponent<UISprite>();
			this.m_SpriteSkillButtonPosL = this.groupSkillButton.transform.FindChild("Button SkillButton L").GetComponent<UISprite>();
			this.m_SpriteSkillButtonCursor = this.groupSkillButton.transform.FindChild("Sprite SkillButton Cursor").GetComponent<UISprite>();
			if (this.m_SpriteSkillButtonCursor != null)
			{
				// Passing true also includes inactive children, so hidden buttons are wired as
				// well.
				foreach (UIButtonMessage uibuttonMessage in this.groupSkillButton.GetComponentsInChildren<UIButtonMessage>(true))
				{
					uibuttonMessage.target = base.gameObject;
				}
			}
		}
		// This runs on every open, not only when the group is created, so the sprites show the
		// current IsValidSkillButton.
		this.UpdateSkillButtonSpriteKr(Singleton<GlobalDataManager>.I.m_Config.IsValidSkillButton);
		// The handedness group is moved below the skill-button group that was added at -880.
		child = this.m_SubOptionScreen.transform.FindChild("Group Handedness");
		if (child != null)
		{
			child.SetLocalPositionY(-970f);
			Transform labelTransform = child.transform.FindChild("Label");
			if (labelTransform != null)
			{
				labelTransform.GetComponent<UILabel>().text = "편한 손 초기설정";
			}
		}
		child = this.m_SubOptionScreen.transform.FindChild("Group Handedness/Button Handedness R/Label");
		if (child != null)
		{
			child.GetComponent<UILabel>().text = "오른손";
		}
		child = this.m_SubOptionScreen.transform.FindChild("Group Handedness/Button Handedness L/Label");
		if (child != null)
		{
			child.GetComponent<UILabel>().text = "왼손";
		}
		// Only the position is set here; Open decides visibility from isMA.
		this.groupMonsterAdvice.transform.SetLocalPositionY(-1075f);
		// The matching group is parented under bg rather than the screen panel. Open shows it out
		// of game only when isEnableFollowMatch is set, and hides it in game.
		if (this.groupMatching == null)
		{
			this.groupMatching = (UnityEngine.Object.Instantiate(Resources.Load("UI/Prefabs/UI_KR/UI_OptionGroupRandomMachingKr")) as GameObject);
			this.groupMatching.transform.parent = this.bg.transform;
			this.groupMatching.transform.SetLocalPosition(0f, -675f, 0f);
			this.groupMatching.transform.SetLocalScaleOne();
			this.m_SpriteMatchingON = this.groupMatching.transform.FindChild("Button Matching ON").GetComponent<UISprite>();
			this.m_SpriteMatchingOFF = this.groupMatching.transform.FindChild("Button Matching OFF").GetComponent<UISprite>();
			this.m_SpriteMatchingCursor = this.groupMatching.transform.FindChild("Sprite Parent Cursor").GetComponent<UISprite>();
			// Every button in the matching group, inactive ones included, sends its messages to
			// this object.
			foreach (UIButtonMessage uibuttonMessage2 in this.groupMatching.GetComponentsInChildren<UIButtonMessage>(true))
			{
				uibuttonMessage2.target = base.gameObject;
			}
		}
		child = this.m_SubOptionHelper.transform.FindChild("Label Title");
		if (child != null)
		{
			child.GetComponent<UILabel>().text = "헬퍼 선택 설정";
		}
		child = this.m_SubOptionHelper.transform.FindChild("Group NoHelper Location/Label");
		if (child != null)
		{
			child.GetComponent<UILabel>().text = "헬퍼 없음 위치";
		}
		child = this.m_SubOptionHelper.transform.FindChild("Group NoHelper Location/Button NoHelper Location Up/Label");
		if (child != null)
		{
			child.GetComponent<UILabel>().text = "위";
		}
		child = this.m_SubOptionHelper.transform.FindChild("Group NoHelper Location/Button NoHelper Location Down/Label");
		if (child != null)
		{
			child.GetComponent<UILabel>().text = "아래";
		}
		child = this.m_SubOptionTown.transform.FindChild("Label Title");
		if (child != null)
		{
			child.GetComponent<UILabel>().text = "타운 설정";
		}
		child = this.m_SubOptionTown.transform.FindChild("CameraPositionSave/Label (stopper)");
		if (child != null)
		{
			child.GetComponent<UILabel>().text = "카메라 위치 저장";
		}
		child = this.m_SubOptionTown.transform.FindChild("FastLoad/Label (stopper)");
		if (child != null)
		{
			child.GetComponent<UILabel>().text = "로딩 고속화";
		}
	}

	/// <summary>
	/// Gives both skill side sprites the same sprite name: the normal look when the skill button is
	/// valid and the disabled look otherwise. The cursor still moves, and OnButton ignores R/L
	/// presses while the button is invalid.
	/// </summary>
	private void UpdateSkillButtonSpriteKr(bool valid)
	{
		if (valid)
		{
			this.m_SpriteSkillButtonPosL.spriteName = "btn_normal3";
			this.m_SpriteSkillButtonPosR.spriteName = "btn_normal3";
		}
		else
		{
			this.m_SpriteSkillButtonPosL.spriteName = "btn_normal_disable";
			this.m_SpriteSkillButtonPosR.spriteName = "btn_normal_disable";
		}
	}

	/// <summary>
	/// Order matters here. SetupLocalizeKr runs first because it may create groupSkillButton,
	/// skillButtonObj, groupMatching and their sprites, which SwitchButton and the visibility code
	/// below use. Config values are then copied into widgets, cursors are placed, and sections are
	/// shown or hidden by context. onClose is stored for Close and Button Back; nothing here
	/// destroys the screen.
	/// </summary>
	public void Open(bool isInGame, Action onClose)
	{
		this.SetupLocalizeKr();
		this.m_OnClose = onClose;
		// Only the sound, camera and quality subpanels are closed here; the helper, screen and
		// town panels keep their current state.
		this.m_SubOptionSound.gameObject.SetActive(false);
		this.m_SubOptionCamera.gameObject.SetActive(false);
		this.m_SubOptionQuality.gameObject.SetActive(false);
		// The sliders are set directly from the config, so the panel reflects the stored values
		// rather than its last slider positions.
		this.m_SliderBGM.value = Singleton<GlobalDataManager>.I.m_Config.volumeBgm;
		this.m_SliderSE.value = Singleton<GlobalDataManager>.I.m_Config.volumeSe;
		this.m_SliderVoice.value = Singleton<GlobalDataManager>.I.m_Config.volumeVoice;
		this.m_SliderCameraRotate.value = Singleton<GlobalDataManager>.I.m_Config.cameraRotate;
		this.m_SliderCameraSlide.value = Singleton<GlobalDataManager>.I.m_Config.cameraSlide;
		// The shake toggle shows as on for any shake type other than None.
		this.m_ToggleCameraShake.SetValid(!(Singleton<GlobalDataManager>.I.m_Config.CameraShake == ConfigModel.Param.CameraShakeType.None));
		this.m_ToggleCameraZoom.SetValid(Singleton<GlobalDataManager>.I.m_Config.cameraZoom);
		// Sets the attack-hit zoom toggle and its label colours from cameraZoom and
		// cameraAttackHitZoomIn together.
		this.SetCameraAttackHitZoom();
		this.m_ToggleScreenAggrDamage.SetValid(Singleton<GlobalDataManager>.I.m_Config.doAggregateDamage);
		this.m_ToggleVisibleWeakResist.SetValid(Singleton<GlobalDataManager>.I.m_Config.isVisibleWeakResist);
		this.m_toggleAggregateCriticalDamage.SetValid(Singleton<GlobalDataManager>.I.m_Config.doAggregateCriticalDamage);
		this.m_toggleAggregateDamageDigit.SetValid(Singleton<GlobalDataManager>.I.m_Config.doAggregateDamageDigit);
		this.m_SliderCameraDefaultDistance.value = Singleton<GlobalDataManager>.I.m_Config.cameraDefaultDistanceRate;
		this.m_sliderMonsterAdviceFrequency.value = Singleton<GlobalDataManager>.I.m_Config.sliderMonsterAdviceFrequency;
		this.m_ToggleScreenSkillCutIn.SetValid(Singleton<GlobalDataManager>.I.m_Config.isValidSkillProduction);
		this.m_SliderQualityFPS.value = Singleton<GlobalDataManager>.I.m_Config.qualityFPS;
		// isMA is read once and decides both the monster advice group and the screen panel height
		// below.
		bool isMA = Singleton<GlobalDataManager>.I.isMA;
		// SwitchButton's first argument selects the first sprite, so Performance mode puts the
		// cursor on the Performance sprite.
		this.SwitchButton(Singleton<GlobalDataManager>.I.m_Config.graphicsMode == ConfigModel.Param.GraphicsModeType.Performance, this.m_SpriteGraphicsModePerformance, this.m_SpriteGraphicsModeQuality, this.m_SpriteGraphicsModeCursor);
		this.SwitchButton(Singleton<GlobalDataManager>.I.m_Player.info.IsStopperSet, this.m_SpriteStopperON, this.m_SpriteStopperOFF, this.m_SpriteStopperCursor);
		this.SwitchButton(Singleton<GlobalDataManager>.I.m_Player.info.IsParentPassSet, this.m_SpriteParentON, this.m_SpriteParentOFF, this.m_SpriteParentCursor);
		this.SwitchButton(Singleton<GlobalDataManager>.I.m_Config.isShowCoopPatyFollow, this.m_SpriteCoopPartyFollowON, this.m_SpriteCoopPartyFollowOFF, this.m_SpriteCoopPartyFollowCursor);
		// isLowMultiMode false puts the cursor on the ON sprite, which matches Button Low
		// MultiMode ON clearing the flag.
		this.SwitchButton(!Singleton<GlobalDataManager>.I.m_Config.isLowMultiMode, this.m_SpriteLowMultiModeON, this.m_SpriteLowMultiModeOFF, this.m_SpriteLowMultiModeCursor);
		// These three pairs are placed here from the negated flags; Button Town places them again
		// from the flags themselves when the town panel opens.
		this.SwitchButton(!Singleton<GlobalDataManager>.I.m_Config.isTownSaveCameraPos, this.m_SpriteTownCameraPosOn, this.m_SpriteTownCameraPosOff, this.m_SpriteTownCameraPosCursor);
		this.SwitchButton(!Singleton<GlobalDataManager>.I.m_Config.isTownFastLoad, this.m_SpriteTownFastLoadOn, this.m_SpriteTownFastLoadOff, this.m_SpriteTownFastLoadCursor);
		this.SwitchButton(!Singleton<GlobalDataManager>.I.m_Player.info.IsAddStatusKeepBuilding, this.m_SpriteValidStoredBuildingOn, this.m_SpriteValidStoredBuildingOff, this.m_SpriteValidStoredBuildingCursor);
		this.SwitchButton(Singleton<GlobalDataManager>.I.m_Config.isAlwaysRandomMatching, this.m_SpriteMatchingON, this.m_SpriteMatchingOFF, this.m_SpriteMatchingCursor);
		this.UpdateHelperCursor();
		this.UpdateScreenCursors();
		// Example: when isMA is true, the advice group is visible and the screen panel is 1175
		// tall. Otherwise the group is hidden and the height is 1050, the same value
		// SetupLocalizeKr set.
		if (isMA)
		{
			this.groupMonsterAdvice.SetActive(true);
			this.m_SubOptionScreen.GetComponent<UISprite>().height = 1175;
		}
		else
		{
			this.groupMonsterAdvice.SetActive(false);
			this.m_SubOptionScreen.GetComponent<UISprite>().height = 1050;
		}
		// In game, the panel is shortened and the account, cache, town, helper, parent, stopper,
		// coop-follow and matching entries are hidden. Low multi mode follows isEnableLowMultiMode
		// in both branches.
		if (isInGame)
		{
			this.bg.height = 490;
			// Only Y changes; X and Z keep their current local values.
			this.groupQualityFPS.gameObject.transform.localPosition = new Vector3(this.groupQualityFPS.gameObject.transform.localPosition.x, -337f, this.groupQualityFPS.gameObject.transform.localPosition.z);
			this.buttonHelper.gameObject.SetActive(false);
			this.buttonAccount.gameObject.SetActive(false);
			this.buttonCache.gameObject.SetActive(false);
			this.buttonTown.gameObject.SetActive(false);
			this.groupParent.SetActive(false);
			this.groupStopper.SetActive(false);
			this.groupCoopPartyFollow.SetActive(false);
			this.groupLowMultiMode.SetActive(Singleton<GlobalDataManager>.I.isEnableLowMultiMode);
			this.groupMatching.SetActive(false);
			// When the in-game manager exists and layout changes are not allowed, the screen panel
			// is cut to end where the friend-icon group begins. Example: a group Y of -600.4 gives
			// a height of floor(600.4) = 600. Every layout group below it is then hidden, which
			// needs the objects SetupLocalizeKr created.
			if (Singleton<InGameManager>.IsValid() && !Singleton<InGameManager>.I.IsValidLayoutChange())
			{
				this.m_SubOptionScreen.GetComponent<UISprite>().height = Mathf.FloorToInt(-this.groupFriendIcon.transform.localPosition.y);
				this.groupFriendIcon.SetActive(false);
				this.groupMiniMap.SetActive(false);
				this.groupHandedness.SetActive(false);
				this.groupMonsterAdvice.SetActive(false);
				this.groupSkillButton.SetActive(false);
				this.skillButtonObj.SetActive(false);
			}
		}
		else
		{
			this.groupLowMultiMode.SetActive(Singleton<GlobalDataManager>.I.isEnableLowMultiMode);
			this.groupMatching.SetActive(Singleton<GlobalDataManager>.I.isEnableFollowMatch);
		}
		// Inside a coop room the cache button is hidden whatever isInGame is. Outside a room it is
		// shown again only out of game, so an in-game open keeps it hidden from the branch above.
		if (this.IsInCoopRoom())
		{
			this.buttonCache.gameObject.SetActive(false);
		}
		else if (!isInGame)
		{
			this.buttonCache.gameObject.SetActive(true);
		}
	}

	private bool IsInCoopRoom()
	{
		return Singleton<CoopManager>.IsValid() && Singleton<CoopManager>.I.IsCoop && Singleton<CoopManager>.I.RoomInfo != null;
	}

	/// <summary>
	/// Sets FrontalCollider and sends the set request; there are three outcomes. On NONE, the
	/// collider is cleared, a message is shown, and onSuccess(true) runs after OK. On either DB
	/// error code, the collider is cleared, the error is shown, and onSuccess(false) runs. On any
	/// other error, a Yes/No dialog appears: Yes resends through this method with the same
	/// callback, and No changes to the Fatal out-game scene.
	/// </summary>
	private void RequestSetStopper(Action<bool> onSuccess)
	{
		Singleton<UIManager>.I.CommonUI.FrontalCollider = true;
		Singleton<NetworkManager>.I.Request<UserSetStopperModel>(UserSetStopperModel.URL, delegate(UserSetStopperModel ret)
		{
			App.Network.Error error = ret.Error;
			if (error != App.Network.Error.ERR_USER_SETSTOPPER_DB_ERROR && error != App.Network.Error.ERR_USER_RESETSTOPPER_DB_ERROR)
			{
				if (error != App.Network.Error.NONE)
				{
					// FrontalCollider is not cleared on this path; a retry sets it again and its
					// outcome clears it.
					Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.YesNo, ret.Error, delegate(Dialog.Result sel)
					{
						if (sel == Dialog.Result.Yes)
						{
							this.RequestSetStopper(onSuccess);
						}
						else
						{
							SceneManager.ChangeOutGame(OutGameManager.Scene.Fatal);
						}
					});
				}
				else
				{
					Singleton<UIManager>.I.CommonUI.FrontalCollider = false;
					// onSuccess runs only after the player dismisses the OK dialog, not when the
					// response arrives.
					Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.OK, Singleton<MessageManager>.I.GetMessage(Message.Common_msg.OVERUSE_STOPPER_ON), delegate(Dialog.Result c)
					{
						onSuccess(true);
					}, false);
				}
			}
			else
			{
				Singleton<UIManager>.I.CommonUI.FrontalCollider = false;
				Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.OK, ret.Error, delegate(Dialog.Result c)
				{
					onSuccess(false);
				});
			}
		}, string.Empty);
	}

	/// <summary>
	/// Does the same as RequestSetStopper against the reset endpoint, with the same three outcomes,
	/// and shows the OFF message on success.
	/// </summary>
	private void RequestResetStopper(Action<bool> onSuccess)
	{
		Singleton<UIManager>.I.CommonUI.FrontalCollider = true;
		Singleton<NetworkManager>.I.Request<UserResetStopperModel>(UserResetStopperModel.URL, delegate(UserResetStopperModel ret)
		{
			App.Network.Error error = ret.Error;
			if (error != App.Network.Error.ERR_USER_SETSTOPPER_DB_ERROR && error != App.Network.Error.ERR_USER_RESETSTOPPER_DB_ERROR)
			{
				if (error != App.Network.Error.NONE)
				{
					Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.YesNo, ret.Error, delegate(Dialog.Result sel)
					{
						if (sel == Dialog.Result.Yes)
						{
							this.RequestResetStopper(onSuccess);
						}
						else
						{
							SceneManager.ChangeOutGame(OutGameManager.Scene.Fatal);
						}
					});
				}
				else
				{
					Singleton<UIManager>.I.CommonUI.FrontalCollider = false;
					Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.OK, Singleton<MessageManager>.I.GetMessage(Message.Common_msg.OVERUSE_STOPPER_OFF), delegate(Dialog.Result c)
					{
						onSuccess(true);
					}, false);
				}
			}
			else
			{
				Singleton<UIManager>.I.CommonUI.FrontalCollider = false;
				Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.OK, ret.Error, delegate(Dialog.Result c)
				{
					onSuccess(false);
				});
			}
		}, string.Empty);
	}

	/// <summary>
	/// Sends the flag as 1 or 0 through RetriableRequest. On success, the server's flag, status and
	/// addParameter are copied into the player, the returned cards are synced into TownManager when
	/// it exists, and onSuccess runs. On a server error, the message is shown and the method
	/// returns without calling onSuccess, so the caller's cursor stays where it was. The last
	/// delegate handles request failure by changing to the Fatal scene.
	/// </summary>
	private void RequestChangeAddStatusOption(bool isAddStatus, Action onSuccess)
	{
		Singleton<UIManager>.I.CommonUI.FrontalCollider = true;
		Singleton<NetworkManager>.I.RetriableRequest<TownChangeAddStatusModel.Post, TownChangeAddStatusModel>(TownChangeAddStatusModel.URL, new TownChangeAddStatusModel.Post
		{
			isAddStatusKeepBuilding = ((!isAddStatus) ? 0 : 1)
		}, delegate(TownChangeAddStatusModel ret)
		{
			// The collider is cleared before branching, so both the success path and the error
			// path leave input unblocked.
			Singleton<UIManager>.I.CommonUI.FrontalCollider = false;
			if (ret.Error != App.Network.Error.NONE)
			{
				Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.OK, ret.ErrorMsg, null, false);
				return;
			}
			// Local state takes the server's returned value, not the value that was requested.
			Singleton<GlobalDataManager>.I.m_Player.info.isAddStatusKeepBuilding = ret.result.isAddStatusKeepBuilding;
			Singleton<GlobalDataManager>.I.m_Player.status = ret.result.userStatus;
			Singleton<GlobalDataManager>.I.m_Player.addParameter = ret.result.addParameter;
			// The card sync is skipped when no TownManager exists; player status is still updated.
			if (Singleton<TownManager>.IsValid())
			{
				using (List<CardModel.Param>.Enumerator enumerator = ret.result.cards.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						CardModel.Param param = enumerator.Current;
						Singleton<TownManager>.I.SyncCardInfo(param);
					}
				}
			}
			Util.SafeInvoke(onSuccess);
		}, delegate()
		{
			Singleton<UIManager>.I.CommonUI.FrontalCollider = false;
			SceneManager.ChangeOutGame(OutGameManager.Scene.Fatal);
		}, string.Empty);
	}

	/// <summary>
	/// Asks for confirmation first. Only Yes calls GlobalDataManager.ClearCache(false); any other
	/// result does nothing.
	/// </summary>
	private void ClearCache()
	{
		Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.YesNo, Singleton<MessageManager>.I.GetMessage(Message.Common_msg.SYS_DELETE_CACHE), delegate(Dialog.Result sel)
		{
			if (sel != Dialog.Result.Yes)
			{
				return;
			}
			Singleton<GlobalDataManager>.I.ClearCache(false);
		}, false);
	}

	/// <summary>
	/// Moves the cursor onto the chosen sprite and disables that sprite's collider so it cannot be
	/// pressed again, while the other stays clickable. Example: with isON false, the cursor takes
	/// off's local position, on.collider is enabled and off.collider is disabled. The local
	/// position is copied, so the cursor lines up only when it shares a parent with both sprites.
	/// </summary>
	private void SwitchButton(bool isON, UISprite on, UISprite off, UISprite cursor)
	{
		cursor.transform.localPosition = ((!isON) ? off.transform.localPosition : on.transform.localPosition);
		on.collider.enabled = !isON;
		off.collider.enabled = isON;
	}

	/// <summary>The options are kept on the device once the screen goes.</summary>
	private void OnDestroy()
	{
		// Save is skipped when the GlobalDataManager singleton no longer exists.
		if (Singleton<GlobalDataManager>.IsValid())
		{
			Singleton<GlobalDataManager>.I.m_Config.Save();
		}
	}

	/// <summary>
	/// Only calls the stored callback; hiding or destroying the screen is left to that callback.
	/// </summary>
	public void Close()
	{
		if (this.m_OnClose != null)
		{
			this.m_OnClose();
		}
	}

	/// <summary>
	/// Dispatches on the pressed GameObject's name. An unmatched name does nothing except the final
	/// cursor refresh. The friend-icon, minimap, skill-side and handedness cases only write config,
	/// and rely on UpdateScreenCursors at the end to move their cursors.
	/// </summary>
	private void OnButton(GameObject buttonObj)
	{
		string name = buttonObj.name;
		if (name != null)
		{
			switch (name)
			{
			case "Button Back":
				// Does the same as Close.
				if (this.m_OnClose != null)
				{
					this.m_OnClose();
				}
				break;
			case "Button Sound":
				this.m_SubOptionSound.gameObject.SetActive(true);
				break;
			case "Button Back Sound":
				this.m_SubOptionSound.gameObject.SetActive(false);
				break;
			case "Button Sound Reset":
				// The sliders are set to the fixed values 0.5, 0.7 and 1 after the sound manager
				// reset, whatever values the manager stores.
				Singleton<SoundManager>.I.ResetSoundVolume();
				this.m_SliderBGM.value = 0.5f;
				this.m_SliderSE.value = 0.7f;
				this.m_SliderVoice.value = 1f;
				break;
			case "Button Camera":
				this.m_SubOptionCamera.gameObject.SetActive(true);
				break;
			case "Button Back Camera":
				this.m_SubOptionCamera.gameObject.SetActive(false);
				break;
			case "Button Helper":
				this.m_SubOptionHelper.gameObject.SetActive(true);
				break;
			case "Button Helper Close":
				this.m_SubOptionHelper.gameObject.SetActive(false);
				break;
			case "Button Quality":
				this.m_SubOptionQuality.gameObject.SetActive(true);
				break;
			case "Button Back Quality":
				this.m_SubOptionQuality.gameObject.SetActive(false);
				// The graphics log is sent only if the mode or low multi mode changed since the
				// flag was last cleared. The response is ignored, and the flag is cleared whether
				// or not a request was sent.
				if (this.m_updateGraphicsOptions)
				{
					GraphicOptionLogModel graphicOptionLogModel = new GraphicOptionLogModel();
					GraphicOptionLogSendParam param = graphicOptionLogModel.MakeSendParam();
					Singleton<NetworkManager>.I.Request<GraphicOptionLogSendParam, GraphicOptionLogModel>(graphicOptionLogModel.URL, param, delegate(GraphicOptionLogModel ret)
					{
					}, string.Empty);
				}
				this.m_updateGraphicsOptions = false;
				break;
			case "Button Screen":
				this.m_SubOptionScreen.gameObject.SetActive(true);
				break;
			case "Button Back Screen":
				this.m_SubOptionScreen.gameObject.SetActive(false);
				break;
			case "Toggle Screen Skill Button":
				// The toggle flips skillButton, and the UI then shows the new value.
				Singleton<GlobalDataManager>.I.m_Config.skillButton = ((!Singleton<GlobalDataManager>.I.m_Config.IsValidSkillButton) ? ConfigModel.Param.SkillButtonDispType.Valid : ConfigModel.Param.SkillButtonDispType.Invalid);
				this.m_ToggleScreenSkillButton.SetValid(Singleton<GlobalDataManager>.I.m_Config.IsValidSkillButton);
				this.UpdateSkillButtonSpriteKr(Singleton<GlobalDataManager>.I.m_Config.IsValidSkillButton);
				break;
			case "Button SkillButton R":
				// The side choice is ignored while the skill button is invalid; the cursor refresh
				// at the end still runs.
				if (Singleton<GlobalDataManager>.I.m_Config.IsValidSkillButton)
				{
					Singleton<GlobalDataManager>.I.m_Config.skillButtonPos = ConfigModel.Param.SkillButtonPos.R;
				}
				break;
			case "Button SkillButton L":
				if (Singleton<GlobalDataManager>.I.m_Config.IsValidSkillButton)
				{
					Singleton<GlobalDataManager>.I.m_Config.skillButtonPos = ConfigModel.Param.SkillButtonPos.L;
				}
				break;
			case "Button Matching ON":
				Singleton<GlobalDataManager>.I.m_Config.isAlwaysRandomMatching = true;
				this.SwitchButton(Singleton<GlobalDataManager>.I.m_Config.isAlwaysRandomMatching, this.m_SpriteMatchingON, this.m_SpriteMatchingOFF, this.m_SpriteMatchingCursor);
				break;
			case "Button Matching OFF":
				Singleton<GlobalDataManager>.I.m_Config.isAlwaysRandomMatching = false;
				this.SwitchButton(Singleton<GlobalDataManager>.I.m_Config.isAlwaysRandomMatching, this.m_SpriteMatchingON, this.m_SpriteMatchingOFF, this.m_SpriteMatchingCursor);
				break;
			case "Button FriendIcon R":
				Singleton<GlobalDataManager>.I.m_Config.friendIcon = ConfigModel.Param.FriendIconPos.R;
				break;
			case "Button FriendIcon L":
				Singleton<GlobalDataManager>.I.m_Config.friendIcon = ConfigModel.Param.FriendIconPos.L;
				break;
			case "Button MiniMap R":
				Singleton<GlobalDataManager>.I.m_Config.miniMap = ConfigModel.Param.MiniMapPos.R;
				break;
			case "Button MiniMap L":
				Singleton<GlobalDataManager>.I.m_Config.miniMap = ConfigModel.Param.MiniMapPos.L;
				break;
			// Handedness sets all three positions at once, replacing any earlier individual
			// choices. R puts the minimap and friend icon on the right and the skill button on the
			// left; L mirrors this.
			case "Button Handedness R":
				Singleton<GlobalDataManager>.I.m_Config.handednessType = ConfigModel.Param.HandednessType.R;
				Singleton<GlobalDataManager>.I.m_Config.miniMap = ConfigModel.Param.MiniMapPos.R;
				Singleton<GlobalDataManager>.I.m_Config.friendIcon = ConfigModel.Param.FriendIconPos.R;
				Singleton<GlobalDataManager>.I.m_Config.skillButtonPos = ConfigModel.Param.SkillButtonPos.L;
				break;
			case "Button Handedness L":
				Singleton<GlobalDataManager>.I.m_Config.handednessType = ConfigModel.Param.HandednessType.L;
				Singleton<GlobalDataManager>.I.m_Config.miniMap = ConfigModel.Param.MiniMapPos.L;
				Singleton<GlobalDataManager>.I.m_Config.friendIcon = ConfigModel.Param.FriendIconPos.L;
				Singleton<GlobalDataManager>.I.m_Config.skillButtonPos = ConfigModel.Param.SkillButtonPos.R;
				break;
			case "Button Graphics Mode Performance":
				// The guard stops a repeated press from setting the log flag or notifying
				// GraphicsManager again.
				if (Singleton<GlobalDataManager>.I.m_Config.graphicsMode != ConfigModel.Param.GraphicsModeType.Performance)
				{
					this.m_updateGraphicsOptions = true;
					Singleton<GlobalDataManager>.I.m_Config.graphicsMode = ConfigModel.Param.GraphicsModeType.Performance;
					this.SwitchButton(Singleton<GlobalDataManager>.I.m_Config.graphicsMode == ConfigModel.Param.GraphicsModeType.Performance, this.m_SpriteGraphicsModePerformance, this.m_SpriteGraphicsModeQuality, this.m_SpriteGraphicsModeCursor);
					Singleton<GraphicsManager>.I.OnChangeGraphicsMode();
				}
				break;
			case "Button Graphics Mode Quality":
				if (Singleton<GlobalDataManager>.I.m_Config.graphicsMode != ConfigModel.Param.GraphicsModeType.Quality)
				{
					this.m_updateGraphicsOptions = true;
					Singleton<GlobalDataManager>.I.m_Config.graphicsMode = ConfigModel.Param.GraphicsModeType.Quality;
					// The argument still compares against Performance, so in Quality mode it is
					// false and the cursor lands on the Quality sprite.
					this.SwitchButton(Singleton<GlobalDataManager>.I.m_Config.graphicsMode == ConfigModel.Param.GraphicsModeType.Performance, this.m_SpriteGraphicsModePerformance, this.m_SpriteGraphicsModeQuality, this.m_SpriteGraphicsModeCursor);
					Singleton<GraphicsManager>.I.OnChangeGraphicsMode();
				}
				break;
			case "Button Stopper ON":
				// The flag and cursor change only when the request reports success; a DB error
				// leaves both as they were.
				this.RequestSetStopper(delegate(bool success)
				{
					if (success)
					{
						Singleton<GlobalDataManager>.I.m_Player.info.IsStopperSet = true;
						this.SwitchButton(Singleton<GlobalDataManager>.I.m_Player.info.IsStopperSet, this.m_SpriteStopperON, this.m_SpriteStopperOFF, this.m_SpriteStopperCursor);
					}
				});
				break;
			case "Button Stopper OFF":
				this.RequestResetStopper(delegate(bool success)
				{
					if (success)
					{
						Singleton<GlobalDataManager>.I.m_Player.info.IsStopperSet = false;
						this.SwitchButton(Singleton<GlobalDataManager>.I.m_Player.info.IsStopperSet, this.m_SpriteStopperON, this.m_SpriteStopperOFF, this.m_SpriteStopperCursor);
					}
				});
				break;
			case "Button NoHelper Location Up":
				Singleton<GlobalDataManager>.I.m_Config.noHelperLocation = ConfigModel.Param.NoHelperLocation.Up;
				this.UpdateHelperCursor();
				break;
			case "Button NoHelper Location Down":
				Singleton<GlobalDataManager>.I.m_Config.noHelperLocation = ConfigModel.Param.NoHelperLocation.Down;
				this.UpdateHelperCursor();
				break;
			case "Button Parent ON":
			{
				// The parental lock screen is created under entry 5 of the common UI object
				// layers, with local scale one and local position zero.
				GameObject parentalLockObject = UnityEngine.Object.Instantiate(Resources.Load("UI/Prefabs/UI_ParentalLock")) as GameObject;
				parentalLockObject.transform.parent = Singleton<UIManager>.I.CommonUI.m_ObjectLayer[5].transform;
				parentalLockObject.transform.localScale = Vector3.one;
				parentalLockObject.transform.localPosition = Vector3.zero;
				UI_ParentalLock parentalLock = parentalLockObject.GetComponent<UI_ParentalLock>();
				parentalLock.Open(UI_ParentalLock.Type.Register);
				// The parent flag and its cursor change only if the lock screen's close callback
				// reports success.
				parentalLock.m_OnClose = delegate(bool success, string password)
				{
					if (success)
					{
						Singleton<GlobalDataManager>.I.m_Player.info.IsParentPassSet = true;
						this.SwitchButton(Singleton<GlobalDataManager>.I.m_Player.info.IsParentPassSet, this.m_SpriteParentON, this.m_SpriteParentOFF, this.m_SpriteParentCursor);
					}
				};
				break;
			}
			case "Button Parent OFF":
			{
				GameObject parentalLockObject = UnityEngine.Object.Instantiate(Resources.Load("UI/Prefabs/UI_ParentalLock")) as GameObject;
				parentalLockObject.transform.parent = Singleton<UIManager>.I.CommonUI.m_ObjectLayer[5].transform;
				parentalLockObject.transform.localScale = Vector3.one;
				parentalLockObject.transform.localPosition = Vector3.zero;
				UI_ParentalLock parentalLock = parentalLockObject.GetComponent<UI_ParentalLock>();
				parentalLock.Open(UI_ParentalLock.Type.Unregister);
				parentalLock.m_OnClose = delegate(bool success, string password)
				{
					if (success)
					{
						Singleton<GlobalDataManager>.I.m_Player.info.IsParentPassSet = false;
						this.SwitchButton(Singleton<GlobalDataManager>.I.m_Player.info.IsParentPassSet, this.m_SpriteParentON, this.m_SpriteParentOFF, this.m_SpriteParentCursor);
					}
				};
				break;
			}
			case "Button Account":
			{
				// The account screen becomes a child of this screen; its world position, not its
				// local position, is set to the origin.
				GameObject accountRegisterObject = UnityEngine.Object.Instantiate(Resources.Load("UI/Prefabs/UI_AccountRegister")) as GameObject;
				accountRegisterObject.transform.parent = base.transform;
				accountRegisterObject.transform.localScale = Vector3.one;
				accountRegisterObject.transform.position = Vector3.zero;
				break;
			}
			case "Button Cache":
				this.ClearCache();
				break;
			case "Toggle Screen Skill CutIn":
				// Each toggle flips its stored flag and shows the new value; the aggregation
				// toggles also pass the new value to UI_InGame's static setters.
				Singleton<GlobalDataManager>.I.m_Config.isValidSkillProduction = !Singleton<GlobalDataManager>.I.m_Config.isValidSkillProduction;
				this.m_ToggleScreenSkillCutIn.SetValid(Singleton<GlobalDataManager>.I.m_Config.isValidSkillProduction);
				break;
			case "TGL_SCR_AGGREGATE_DMG":
				Singleton<GlobalDataManager>.I.m_Config.doAggregateDamage = !Singleton<GlobalDataManager>.I.m_Config.doAggregateDamage;
				this.m_ToggleScreenAggrDamage.SetValid(Singleton<GlobalDataManager>.I.m_Config.doAggregateDamage);
				UI_InGame.SetEnableDamageFontAggretation(Singleton<GlobalDataManager>.I.m_Config.doAggregateDamage);
				break;
			case "TGL_SCR_VISIBLE_WEAK_RESIST":
				Singleton<GlobalDataManager>.I.m_Config.isVisibleWeakResist = !Singleton<GlobalDataManager>.I.m_Config.isVisibleWeakResist;
				this.m_ToggleVisibleWeakResist.SetValid(Singleton<GlobalDataManager>.I.m_Config.isVisibleWeakResist);
				break;
			case "TGL_SCR_AGGREGATE_DAMAGE_DIGIT":
				Singleton<GlobalDataManager>.I.m_Config.doAggregateDamageDigit = !Singleton<GlobalDataManager>.I.m_Config.doAggregateDamageDigit;
				this.m_toggleAggregateDamageDigit.SetValid(Singleton<GlobalDataManager>.I.m_Config.doAggregateDamageDigit);
				UI_InGame.SetEnableDamageDigitAggregation(Singleton<GlobalDataManager>.I.m_Config.doAggregateDamageDigit);
				break;
			case "TGL_SCR_AGGREGATE_CRITICAL_DAMAGE":
				Singleton<GlobalDataManager>.I.m_Config.doAggregateCriticalDamage = !Singleton<GlobalDataManager>.I.m_Config.doAggregateCriticalDamage;
				this.m_toggleAggregateCriticalDamage.SetValid(Singleton<GlobalDataManager>.I.m_Config.doAggregateCriticalDamage);
				UI_InGame.SetEnableCriticalAggregation(Singleton<GlobalDataManager>.I.m_Config.doAggregateCriticalDamage);
				break;
			case "Toggle CameraShake":
				// Writes the raw int: any current type other than None becomes 0, and None becomes
				// 3. The toggle then shows whether the result is other than None.
				Singleton<GlobalDataManager>.I.m_Config.cameraShake = ((Singleton<GlobalDataManager>.I.m_Config.CameraShake != ConfigModel.Param.CameraShakeType.None) ? 0 : 3);
				this.m_ToggleCameraShake.SetValid(!(Singleton<GlobalDataManager>.I.m_Config.CameraShake == ConfigModel.Param.CameraShakeType.None));
				break;
			case "Toggle CameraZoom":
				Singleton<GlobalDataManager>.I.m_Config.cameraZoom = !Singleton<GlobalDataManager>.I.m_Config.cameraZoom;
				this.m_ToggleCameraZoom.SetValid(Singleton<GlobalDataManager>.I.m_Config.cameraZoom);
				this.SetCameraAttackHitZoom();
				break;
			case "Toggle CameraAttackHitZoomIn":
				// Attack-hit zoom flips only while cameraZoom is on. With zoom off, the press does
				// nothing and the labels keep the colour set by SetCameraAttackHitZoom.
				if (Singleton<GlobalDataManager>.I.m_Config.cameraZoom)
				{
					Singleton<GlobalDataManager>.I.m_Config.cameraAttackHitZoomIn = !Singleton<GlobalDataManager>.I.m_Config.cameraAttackHitZoomIn;
					this.SetCameraAttackHitZoom();
				}
				break;
			case "BTN_COOPPARTY_OFF":
				Singleton<GlobalDataManager>.I.m_Config.isShowCoopPatyFollow = false;
				this.SwitchButton(Singleton<GlobalDataManager>.I.m_Config.isShowCoopPatyFollow, this.m_SpriteCoopPartyFollowON, this.m_SpriteCoopPartyFollowOFF, this.m_SpriteCoopPartyFollowCursor);
				break;
			case "BTN_COOPPARTY_ON":
				Singleton<GlobalDataManager>.I.m_Config.isShowCoopPatyFollow = true;
				this.SwitchButton(Singleton<GlobalDataManager>.I.m_Config.isShowCoopPatyFollow, this.m_SpriteCoopPartyFollowON, this.m_SpriteCoopPartyFollowOFF, this.m_SpriteCoopPartyFollowCursor);
				break;
			case "Button Low MultiMode ON":
				// ON clears isLowMultiMode and OFF sets it. Each acts only when the value actually
				// changes, and each marks the graphics log flag.
				if (Singleton<GlobalDataManager>.I.m_Config.isLowMultiMode)
				{
					this.m_updateGraphicsOptions = true;
					Singleton<GlobalDataManager>.I.m_Config.isLowMultiMode = false;
					this.SwitchButton(!Singleton<GlobalDataManager>.I.m_Config.isLowMultiMode, this.m_SpriteLowMultiModeON, this.m_SpriteLowMultiModeOFF, this.m_SpriteLowMultiModeCursor);
				}
				break;
			case "Button Low MultiMode OFF":
				if (!Singleton<GlobalDataManager>.I.m_Config.isLowMultiMode)
				{
					this.m_updateGraphicsOptions = true;
					Singleton<GlobalDataManager>.I.m_Config.isLowMultiMode = true;
					this.SwitchButton(!Singleton<GlobalDataManager>.I.m_Config.isLowMultiMode, this.m_SpriteLowMultiModeON, this.m_SpriteLowMultiModeOFF, this.m_SpriteLowMultiModeCursor);
				}
				break;
			// Opening the town panel places its three cursors again from the current flags.
			case "Button Town":
				this.m_SubOptionTown.gameObject.SetActive(true);
				this.SwitchButton(Singleton<GlobalDataManager>.I.m_Config.isTownSaveCameraPos, this.m_SpriteTownCameraPosOn, this.m_SpriteTownCameraPosOff, this.m_SpriteTownCameraPosCursor);
				this.SwitchButton(Singleton<GlobalDataManager>.I.m_Config.isTownFastLoad, this.m_SpriteTownFastLoadOn, this.m_SpriteTownFastLoadOff, this.m_SpriteTownFastLoadCursor);
				this.SwitchButton(Singleton<GlobalDataManager>.I.m_Player.info.IsAddStatusKeepBuilding, this.m_SpriteValidStoredBuildingOn, this.m_SpriteValidStoredBuildingOff, this.m_SpriteValidStoredBuildingCursor);
				break;
			case "Button Back Town":
				this.m_SubOptionTown.gameObject.SetActive(false);
				break;
			case "Button TownCameraPos OFF":
				// Each town switch acts only when the value actually changes.
				if (Singleton<GlobalDataManager>.I.m_Config.isTownSaveCameraPos)
				{
					Singleton<GlobalDataManager>.I.m_Config.isTownSaveCameraPos = false;
					this.SwitchButton(Singleton<GlobalDataManager>.I.m_Config.isTownSaveCameraPos, this.m_SpriteTownCameraPosOn, this.m_SpriteTownCameraPosOff, this.m_SpriteTownCameraPosCursor);
				}
				break;
			case "Button TownCameraPos ON":
				if (!Singleton<GlobalDataManager>.I.m_Config.isTownSaveCameraPos)
				{
					Singleton<GlobalDataManager>.I.m_Config.isTownSaveCameraPos = true;
					this.SwitchButton(Singleton<GlobalDataManager>.I.m_Config.isTownSaveCameraPos, this.m_SpriteTownCameraPosOn, this.m_SpriteTownCameraPosOff, this.m_SpriteTownCameraPosCursor);
				}
				break;
			case "Button TownFastLoad OFF":
				if (Singleton<GlobalDataManager>.I.m_Config.isTownFastLoad)
				{
					Singleton<GlobalDataManager>.I.m_Config.isTownFastLoad = false;
					this.SwitchButton(Singleton<GlobalDataManager>.I.m_Config.isTownFastLoad, this.m_SpriteTownFastLoadOn, this.m_SpriteTownFastLoadOff, this.m_SpriteTownFastLoadCursor);
				}
				break;
			case "Button TownFastLoad ON":
				if (!Singleton<GlobalDataManager>.I.m_Config.isTownFastLoad)
				{
					Singleton<GlobalDataManager>.I.m_Config.isTownFastLoad = true;
					this.SwitchButton(Singleton<GlobalDataManager>.I.m_Config.isTownFastLoad, this.m_SpriteTownFastLoadOn, this.m_SpriteTownFastLoadOff, this.m_SpriteTownFastLoadCursor);
				}
				break;
			case "Button ValidStoredBuilding OFF":
				// The stored-building change goes through the server, and the cursor moves in the
				// callback from the server-returned flag, only after success.
				if (Singleton<GlobalDataManager>.I.m_Player.info.IsAddStatusKeepBuilding)
				{
					this.RequestChangeAddStatusOption(false, delegate
					{
						this.SwitchButton(Singleton<GlobalDataManager>.I.m_Player.info.IsAddStatusKeepBuilding, this.m_SpriteValidStoredBuildingOn, this.m_SpriteValidStoredBuildingOff, this.m_SpriteValidStoredBuildingCursor);
					});
				}
				break;
			case "Button ValidStoredBuilding ON":
				if (!Singleton<GlobalDataManager>.I.m_Player.info.IsAddStatusKeepBuilding)
				{
					this.RequestChangeAddStatusOption(true, delegate
					{
						this.SwitchButton(Singleton<GlobalDataManager>.I.m_Player.info.IsAddStatusKeepBuilding, this.m_SpriteValidStoredBuildingOn, this.m_SpriteValidStoredBuildingOff, this.m_SpriteValidStoredBuildingCursor);
					});
				}
				break;
			}
		}
		// Runs after every press, including unmatched names and Button Back.
		this.UpdateScreenCursors();
	}

	/// <summary>
	/// Releasing the voice slider thumb plays the next clip and advances the index in a cycle.
	/// Example: with 3 clips, the index goes 0, 1, 2, 0.
	/// </summary>
	public void OnButtonRelease(GameObject buttonObj)
	{
		string name = buttonObj.name;
		if (name != null)
		{
			if (name == "Slider Voice Thumb")
			{
				Singleton<SoundManager>.I.PlayVoice(this.m_VolumeCheckVoices[this.m_VolumeCheckVoiceIndex], null);
				this.m_VolumeCheckVoiceIndex = (this.m_VolumeCheckVoiceIndex + 1) % this.m_VolumeCheckVoices.Count;
			}
		}
	}

	/// <summary>
	/// The toggle shows on only when both cameraZoom and cameraAttackHitZoomIn are true. The stored
	/// attack-hit flag is kept while zoom is off but shown as off. The labels take one of two fixed
	/// colours chosen by cameraZoom alone.
	/// </summary>
	private void SetCameraAttackHitZoom()
	{
		bool active = Singleton<GlobalDataManager>.I.m_Config.cameraZoom && Singleton<GlobalDataManager>.I.m_Config.cameraAttackHitZoomIn;
		this.m_ToggleCameraAttackHitZoomIn.SetValid(active);
		foreach (UILabel uilabel in this.m_ToggleCameraAttackHitZoomInTexts)
		{
			if (Singleton<GlobalDataManager>.I.m_Config.cameraZoom)
			{
				uilabel.color = new Color(0.47058824f, 0.32156864f, 0.22745098f);
			}
			else
			{
				uilabel.color = new Color(0.78431374f, 0.78431374f, 0.78431374f);
			}
		}
	}

	/// <summary>
	/// Sound sliders go through SoundManager, while the camera, quality and advice sliders write
	/// the config directly.
	/// </summary>
	public void OnChangeSliderBGM()
	{
		Singleton<SoundManager>.I.ChangeBGMVolume(this.m_SliderBGM.value);
	}

	public void OnChangeSliderSE()
	{
		Singleton<SoundManager>.I.ChangeSEVolume(this.m_SliderSE.value);
	}

	public void OnChangeSliderVoice()
	{
		Singleton<SoundManager>.I.ChangeVoiceVolume(this.m_SliderVoice.value);
	}

	public void OnChangeSliderCameraRotate()
	{
		Singleton<GlobalDataManager>.I.m_Config.cameraRotate = this.m_SliderCameraRotate.value;
	}

	/// <summary>
	/// Stores the value of the camera slide slider in cameraSlide.
	/// </summary>
	public void OnChangeSliderCameraShake()
	{
		Singleton<GlobalDataManager>.I.m_Config.cameraSlide = this.m_SliderCameraSlide.value;
	}

	public void OnChangeSliderCameraDefaultDistance()
	{
		Singleton<GlobalDataManager>.I.m_Config.cameraDefaultDistanceRate = this.m_SliderCameraDefaultDistance.value;
	}

	public void OnChangeSliderQualityFPS()
	{
		// The frame rate is applied at once from the config's derived target, not only stored.
		Singleton<GlobalDataManager>.I.m_Config.qualityFPS = this.m_SliderQualityFPS.value;
		Application.targetFrameRate = Singleton<GlobalDataManager>.I.m_Config.GetTargetFrameRate();
	}

	public void OnChangeSliderMonsterAdviceTiming()
	{
		Singleton<GlobalDataManager>.I.m_Config.sliderMonsterAdviceFrequency = this.m_sliderMonsterAdviceFrequency.value;
	}

	/// <summary>
	/// The subpanels opened and closed by OnButton; Open closes only the sound, camera and quality
	/// panels.
	/// </summary>
	[SerializeField]
	private GameObject m_SubOptionSound;

	[SerializeField]
	private GameObject m_SubOptionCamera;

	[SerializeField]
	private GameObject m_SubOptionQuality;

	[SerializeField]
	private GameObject m_SubOptionScreen;

	[SerializeField]
	private GameObject m_SubOptionHelper;

	[SerializeField]
	private GameObject m_SubOptionTown;

	/// <summary>
	/// Each On/Off or R/L sprite pair is used with its cursor through SwitchButton, so each sprite
	/// needs a collider.
	/// </summary>
	[SerializeField]
	private UISprite m_SpriteFriendIconPosR;

	[SerializeField]
	private UISprite m_SpriteFriendIconPosL;

	[SerializeField]
	private UISprite m_SpriteMiniMapPosR;

	[SerializeField]
	private UISprite m_SpriteMiniMapPosL;

	[SerializeField]
	private UISprite m_SpriteStopperON;

	[SerializeField]
	private UISprite m_SpriteStopperOFF;

	[SerializeField]
	private UISprite m_SpriteParentON;

	[SerializeField]
	private UISprite m_SpriteParentOFF;

	[SerializeField]
	private UISprite m_SpriteCoopPartyFollowON;

	[SerializeField]
	private UISprite m_SpriteCoopPartyFollowOFF;

	[SerializeField]
	private UISprite m_SpriteLowMultiModeON;

	[SerializeField]
	private UISprite m_SpriteLowMultiModeOFF;

	[SerializeField]
	private UISprite m_SpriteTownCameraPosOn;

	[SerializeField]
	private UISprite m_SpriteTownCameraPosOff;

	[SerializeField]
	private UISprite m_SpriteTownFastLoadOn;

	[SerializeField]
	private UISprite m_SpriteTownFastLoadOff;

	[SerializeField]
	private UISprite m_SpriteValidStoredBuildingOn;

	[SerializeField]
	private UISprite m_SpriteValidStoredBuildingOff;

	/// <summary>
	/// When groupSkillButton is not assigned, SetupLocalizeKr fills these from the prefab it
	/// creates.
	/// </summary>
	[SerializeField]
	private UISprite m_SpriteSkillButtonPosR;

	[SerializeField]
	private UISprite m_SpriteSkillButtonPosL;

	/// <summary>
	/// These are filled from the prefab when SetupLocalizeKr creates groupMatching.
	/// </summary>
	[SerializeField]
	private UISprite m_SpriteMatchingON;

	[SerializeField]
	private UISprite m_SpriteMatchingOFF;

	[SerializeField]
	private UISprite m_SpriteGraphicsModePerformance;

	[SerializeField]
	private UISprite m_SpriteGraphicsModeQuality;

	[SerializeField]
	private UISprite m_SpriteGraphicsModeCursor;

	[SerializeField]
	private UISprite m_SpriteFriendIconCursor;

	[SerializeField]
	private UISprite m_SpriteMiniMapCursor;

	[SerializeField]
	private UISprite m_SpriteStopperCursor;

	[SerializeField]
	private UISprite m_SpriteParentCursor;

	[SerializeField]
	private UISprite m_SpriteCoopPartyFollowCursor;

	[SerializeField]
	private UISprite m_SpriteLowMultiModeCursor;

	[SerializeField]
	private UISprite m_SpriteTownCameraPosCursor;

	[SerializeField]
	private UISprite m_SpriteTownFastLoadCursor;

	[SerializeField]
	private UISprite m_SpriteValidStoredBuildingCursor;

	[SerializeField]
	private UISprite m_SpriteNoHelperLocationCursor;

	[SerializeField]
	private UISprite m_SpriteNoHelperLocationUp;

	[SerializeField]
	private UISprite m_SpriteNoHelperLocationDown;

	[SerializeField]
	private UISprite m_SpriteSkillButtonCursor;

	[SerializeField]
	private UISprite m_SpriteMatchingCursor;

	[SerializeField]
	private UISlider m_SliderBGM;

	[SerializeField]
	private UISlider m_SliderSE;

	[SerializeField]
	private UISlider m_SliderVoice;

	/// <summary>
	/// Must hold at least one clip when the voice thumb is released, because the index is used
	/// before the modulo.
	/// </summary>
	[SerializeField]
	private List<AudioClip> m_VolumeCheckVoices;

	[SerializeField]
	private UISlider m_SliderCameraRotate;

	[SerializeField]
	private UISlider m_SliderCameraSlide;

	[SerializeField]
	private UI_Toggle m_ToggleCameraShake;

	[SerializeField]
	private UI_Toggle m_ToggleCameraZoom;

	[SerializeField]
	private UI_Toggle m_ToggleCameraAttackHitZoomIn;

	/// <summary>
	/// These labels are recoloured by SetCameraAttackHitZoom whenever cameraZoom changes or the
	/// panel opens.
	/// </summary>
	[SerializeField]
	private UILabel[] m_ToggleCameraAttackHitZoomInTexts;

	[SerializeField]
	private UISlider m_SliderCameraDefaultDistance;

	[SerializeField]
	private UI_Toggle m_ToggleScreenSkillCutIn;

	[SerializeField]
	private UI_Toggle m_ToggleScreenAggrDamage;

	[SerializeField]
	private UI_Toggle m_ToggleVisibleWeakResist;

	[SerializeField]
	private UI_Toggle m_toggleAggregateDamageDigit;

	[SerializeField]
	private UI_Toggle m_toggleAggregateCriticalDamage;

	[SerializeField]
	private UISlider m_sliderMonsterAdviceFrequency;

	/// <summary>
	/// Replaced by the toggle from the created prefab when SetupLocalizeKr creates skillButtonObj.
	/// </summary>
	[SerializeField]
	private UI_Toggle m_ToggleScreenSkillButton;

	[SerializeField]
	private UISlider m_SliderQualityFPS;

	/// <summary>
	/// Index into m_VolumeCheckVoices; it starts at 0 and is kept below the count by the modulo in
	/// OnButtonRelease.
	/// </summary>
	private int m_VolumeCheckVoiceIndex;

	/// <summary>
	/// Set by Open and invoked by Close and Button Back.
	/// </summary>
	private Action m_OnClose;

	/// <summary>
	/// Root for most label lookups and parent of the matching group; its height is set in
	/// SetupLocalizeKr and again in game.
	/// </summary>
	[SerializeField]
	private UISprite bg;

	[SerializeField]
	private UISprite buttonHelper;

	[SerializeField]
	private UISprite buttonAccount;

	[SerializeField]
	private UISprite buttonCache;

	[SerializeField]
	private UISprite buttonTown;

	[SerializeField]
	private GameObject groupQualityFPS;

	[SerializeField]
	private GameObject groupParent;

	[SerializeField]
	private GameObject groupStopper;

	[SerializeField]
	private GameObject groupCoopPartyFollow;

	[SerializeField]
	private GameObject groupLowMultiMode;

	[SerializeField]
	private GameObject groupFriendIcon;

	[SerializeField]
	private GameObject groupMiniMap;

	[SerializeField]
	private GameObject groupHandedness;

	[SerializeField]
	private GameObject groupMonsterAdvice;

	/// <summary>
	/// Created on the first SetupLocalizeKr call when unassigned and reused after that; the in-game
	/// branch of Open hides it.
	/// </summary>
	[SerializeField]
	private GameObject groupSkillButton;

	[SerializeField]
	private GameObject skillButtonObj;

	/// <summary>
	/// Created on the first SetupLocalizeKr call when unassigned; Open decides whether it is shown.
	/// </summary>
	[SerializeField]
	private GameObject groupMatching;

	/// <summary>
	/// Set when the graphics mode or low multi mode actually changes, and read and cleared when the
	/// quality panel is closed.
	/// </summary>
	private bool m_updateGraphicsOptions;
}
