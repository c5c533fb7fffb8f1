/*
 * Sets up the cooking buff placement: it takes its cap and disable time from player info, claims
 * the shooter's next placement number and turns its collider off.
 */
using UnityEngine;
public class KRCookingBuffBulletController : PumpkinBombHeal
{
	protected override void Start()
	{
		this.placementMax = Singleton<GlobalDataManager>.I.m_Player.info.cookingBuffMax;
		this.id = this.shooter.krCookingBuffPlacementCount;
		// The counter advances as soon as a number is taken, so two quick casts never share an id.
		++this.shooter.krCookingBuffPlacementCount;		// スキル連打で発動と削除が競合して同IDになるとバグるので、使った時点で次の番号にしておく

		animator = GetComponentInChildren<Animator>();

		SetupPuppetColor("_Color", new Color(1.0f, 1.0f, 1.0f, 0.5f));
		this.collider.enabled = false;		// 自爆扱いになるので、弾同士で当たらないように
		this.disableTime = Singleton<GlobalDataManager>.I.m_Player.info.cookingBuffDisableTime;
	}
}
