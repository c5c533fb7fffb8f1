/*
 * Prepares and plays the explore departure cut scene. Setup records the close callback and builds
 * the ship prefab path, then loads assets through a coroutine and passes on the setup-complete
 * callback; Play then starts the cut-scene coroutine. Character models are created under m_Cut_Obj
 * and kept in m_CutPlayerList. Background taps are counted only while skipping is enabled.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class ExploreCutSceneDeparture : MonoBehaviour
{
	private AssetsModel m_Assets;
	private UserExploreModel.Param m_userExplore = new UserExploreModel.Param();
	private string m_ShipPath = string.Empty;
	private Action m_OnClose;
	private int m_CutSkipCount;
	private bool m_EnableSkip;
	private static string m_CutScenePath = "OutGame/Explore/Explore_Departure_v2.prefab";
	private List<GameObject> m_CutPlayerList = new List<GameObject>();
	private GameObject m_Cut_Obj;

	public void Setup(UserExploreModel.Param userExplore, string shipModelId, Action onCompleteSetUp, Action onClose)
	{
		this.m_OnClose = onClose;
		this.m_userExplore = userExplore;

		// A null or empty model id falls back to a fixed default ship, so m_ShipPath always names
		// a prefab inside the departure ship folder.
		string s_shipId = string.IsNullOrEmpty (shipModelId) ? "bld_00000060" : shipModelId;
		this.m_ShipPath = "OutGame/Explore/DepartureShip/" + s_shipId + ".prefab"; 

		Util.GCCollect();
		
		// onCompleteSetUp is handed to the asset-loading coroutine rather than called here, and
		// the null check lets callers omit it.
		this.LoadAssets(()=>
		{
			if(onCompleteSetUp != null)
			{
				onCompleteSetUp();
			}
		});
	}
	
	public void Play()
	{
		base.StartCoroutine(this.PlayCutScene());
	}

	/// <summary>
	/// Needs m_Cut_Obj to exist, because the new instance is parented under it. The instance then
	/// sits at that parent's origin at unit scale and plays the departure motion for its slot.
	/// </summary>
	void SetUpPlayers( UnitModel.Param unit, int index )
	{
		int chara_id = unit.Card.GetModelId( );
		GameObject player = Singleton<CharacterManager>.I.LoadPlayerPrefab( chara_id, CardModel.Param.JobStyleScene.None ) as GameObject;

		GameObject player_Obj = UnityEngine.Object.Instantiate(player, Vector3.zero, Quaternion.identity) as GameObject;

		var option_node = player_Obj.transform.FindChild ("OptionNode");
		if (option_node != null) {
			option_node.gameObject.SetActive (true);
			Util.PlayTargetObjectAnimation (option_node, 1);	// パーティオプションを再生
		}

		m_CutPlayerList.Add (player_Obj);
		
		player_Obj.transform.parent = m_Cut_Obj.transform;
		player_Obj.transform.localPosition = Vector3.zero;
		player_Obj.transform.localScale = Vector3.one;

		string motionName = GetMotionName( unit, index );
		Animation update_anim = player_Obj.GetComponent<Animation>( );
		update_anim.Stop( );
		// The clip is registered under its own path name, so the same string both adds and plays
		// it. AlwaysAnimate keeps it running when it is off-screen.
		update_anim.AddClip( Singleton<CharacterManager>.I.LoadCharacterAnimation( motionName ), motionName );
		update_anim.cullingType = AnimationCullingType.AlwaysAnimate;
		update_anim.Play( motionName );
	}
	
	private string GetMotionName( UnitModel.Param unit, int slotIndex )
	{
		return unit.Card.GetPathExploreDepatureMotion( slotIndex, 0, CardModel.Param.JobStyleScene.None );
	}

	private void LoadAssets(Action onComplete) {
		StartCoroutine(LoadAssetsCorutine(onComplete));
	}

	public void OnButton(GameObject buttonObj)
	{
		switch(buttonObj.name)
		{
		case "Button (BG)":
			if(m_EnableSkip)
			{
				// Taps count only while m_EnableSkip is set; taps made before that are dropped
				// rather than queued.
				m_CutSkipCount++;

			}
			break;
		}
	}

	void Close()
	{
		if(m_OnClose != null)
		{
			m_OnClose();
		}
	}
}
