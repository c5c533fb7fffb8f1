/*
 * Menu button that, once in Start, shows a clear marker when the monster book has a reward and a
 * NEW marker when it has new info, starting each marker's animation when shown. The flags are read
 * only there, so later changes are not reflected.
 */
using UnityEngine;

public class UI_AreaMenuButtonMonsterBook : UI_AreaMenuButton
{
	[SerializeField]
	private GameObject newIconObject;

	[SerializeField]
	private UISpriteAnimation newShineIconObject;

	[SerializeField]
	private GameObject clearIconObject;

	// Use this for initialization
	void Start()
	{
		// クリア
		clearIconObject.gameObject.SetActive(Singleton<GlobalDataManager>.I.monsterBookData.hasReward);

		// NEW
		newIconObject.gameObject.SetActive(Singleton<GlobalDataManager>.I.monsterBookData.hasNewInfo);

		// NEWだったらアニメーション
		if (Singleton<GlobalDataManager>.I.monsterBookData.hasNewInfo)
		{
			UI_NewIcon.NewAnimation(newIconObject, newShineIconObject);
		}

		// クリアだったらアニメーション
		if (Singleton<GlobalDataManager>.I.monsterBookData.hasReward)
		{
			var expandScale = new Vector3(0.85f, 0.85f, 1);
			var defaultScale = new Vector3(0.7f, 0.7f, 1);
			UI_NewIconButtonBase.NewAnimation(expandScale, defaultScale, clearIconObject, null);
		}
	}
}
