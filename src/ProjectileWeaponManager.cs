using System;
using UnityEngine;

/// <summary>
/// The projectile weapons (bullets) of the game by id, from the game data, and the making of a
/// bullet: an object carrying the bullet class its data names.
/// </summary>
public class ProjectileWeaponManager : Singleton<ProjectileWeaponManager>
{
	public GlobalDataManager.ProjectileWeapon GetProjectileWeapon(int id)
	{
		foreach (GlobalDataManager.ProjectileWeapon weapon in Singleton<GlobalDataManager>.I.projectileWeapons)
		{
			if (weapon.burretId == id)
			{
				return weapon;
			}
		}
		return null;
	}

	/// <summary>
	/// A bullet of the weapon at the position, facing the rotation: a copy of the weapon's bullet
	/// prefab, carrying the bullet class the data names when the prefab has none.
	/// </summary>
	public BulletController CreateBullet(GlobalDataManager.ProjectileWeapon weapon, Vector3 position, Quaternion rotation)
	{
		Type type = !string.IsNullOrEmpty(weapon.scriptName) ? Type.GetType(weapon.scriptName) : null;
		if (type == null || !typeof(BulletController).IsAssignableFrom(type))
		{
			type = typeof(BulletController);
		}
		GameObject prefab = Singleton<ResourceManager>.I.Load(AssetModel.WeaponBullet.GetAssetPath(weapon.burretId)) as GameObject;
		GameObject go = prefab != null ? (GameObject)Instantiate(prefab, position, rotation) : new GameObject();
		go.name = "Bullet_" + weapon.burretId;
		go.transform.position = position;
		go.transform.rotation = rotation;
		BulletController bullet = go.GetComponent<BulletController>();
		return bullet != null ? bullet : go.AddComponent(type) as BulletController;
	}

	/// <summary>Drops the bullets still flying when the battle is left.</summary>
	public void Unload()
	{
		foreach (BulletController bullet in FindObjectsOfType<BulletController>())
		{
			Destroy(bullet.gameObject);
		}
	}
}
