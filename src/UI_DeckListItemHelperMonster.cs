/*
 * Deck row variant whose helper slot shows a monster instead of a unit. Open builds the hand icons
 * and the leader skill through the inherited methods. It then fills a monster thumbnail, a badge
 * and the helper skill description from a DeckListHelperMonsterItemInfo, and the inherited
 * helper-unit setup is never run.
 */
using UnityEngine;
using System;

public class DeckListHelperMonsterItemInfo : IDeckListItemInfo {

	public DeckModel.Param deck;
	public HelperMonsterInfo helperMonsterInfo;
	public UIAtlas atlas;
	public bool isHideWeaponIcon;
	public bool isHideRarityStars;
	public bool isHideCharaDetail;
	
	public DeckListHelperMonsterItemInfo( DeckModel.Param _deck, HelperMonsterInfo _helperMonsterInfo, UIAtlas _atlas, bool _isHideWeaponIcon, bool _isHideRarityStars, bool _isHideCharaDetail ) {
		deck = _deck;
		helperMonsterInfo = _helperMonsterInfo;
		atlas = _atlas;
		isHideWeaponIcon = _isHideWeaponIcon;
		isHideRarityStars = _isHideRarityStars;
		isHideCharaDetail = _isHideCharaDetail;
	}
}

public class UI_DeckListItemHelperMonster : UI_DeckListItem {
	/// <summary>
	/// Sprite name looked up in the atlas that arrives with the info.
	/// </summary>
	private static readonly string SPRITE_NAME_BADGE = "helper_monster_badge";
	
	[SerializeField] private UITexture m_monsterIcon;
	[SerializeField] private UISprite m_monsterIconBadge;

	public override void Open( IDeckListItemInfo _info ) {
		DeckListHelperMonsterItemInfo item = _info as DeckListHelperMonsterItemInfo;
		
		// Unlike the base row, this handler does not check whether the out-game manager is valid.
		Action<UI_UnitListItem> onOpenUnitDetail = delegate( UI_UnitListItem listItem ) {
			Singleton<OutGameManager>.I.Menu.OpenUnitDetail( listItem.m_Unit );
		};
		SetupHandUnitsUI( item.deck, item.isHideWeaponIcon, item.isHideRarityStars, item.isHideCharaDetail, onOpenUnitDetail );

		UnitModel.Param leaderUnit = item.deck.HandLeaderUnit;
		if (leaderUnit != null) {
			SetupHandUnitLeaderSkillUI (leaderUnit);
		}

		SetupHelperUI( item.helperMonsterInfo, item.atlas );
		SetupHelperSkillUI( item.helperMonsterInfo );
	}

	void SetupHelperUI( HelperMonsterInfo helperMonsterInfo, UIAtlas atlas )
	{
		string thumbnailPath = AssetModel.Monster.GetThumbnailAssetPath(helperMonsterInfo.monster.id);
		// The texture loads asynchronously; the callback checks this against null, which Unity
		// reports as true once the component is destroyed, so a row closed before the load
		// finishes is left untouched.
		Singleton<ResourceManager>.I.LoadAsyncRequest(thumbnailPath, this, delegate(AssetModel ret) {
			if (this != null && ret.asset != null) {
				m_monsterIcon.mainTexture = ret.asset as Texture;
			}
		});

		m_monsterIconBadge.atlas = atlas;
		m_monsterIconBadge.spriteName = SPRITE_NAME_BADGE;
		m_monsterIconBadge.MakePixelPerfect();

		// Only the atlas is swapped here, and the title keeps its sprite name; MakePixelPerfect
		// resizes the badge and the title to their native sprite sizes.
		m_FriendSkillTitle.atlas = atlas;
		m_FriendSkillTitle.MakePixelPerfect();
	}

	void SetupHelperSkillUI( HelperMonsterInfo helperMonsterInfo )
	{
		// Only the description is set; the friend skill name label keeps its previous text.
		m_FriendSkillDescription.text = helperMonsterInfo.leaderSkill.lsDesc;
	}
}
