/*
 * Fills one visitor row from a PeopleItemModel: favorite labels, name, rarity frame and a locked
 * or unlocked look. The card icon is loaded asynchronously only for visitors the player has.
 */
using System;
using UnityEngine;

public class UI_ShareHouseVisitorItem : MonoBehaviour {

	[SerializeField] protected UILabel[] m_favoliteText = null;
	[SerializeField] protected GameObject[] m_favoliteBase = null;
	[SerializeField] protected UILabel[] m_unitName = null;
	[SerializeField] protected GameObject[] m_unitBase = null;
	[SerializeField] protected UITexture m_unitTexture = null;
	[SerializeField] protected GameObject m_lockedBase = null;
	[SerializeField] protected GameObject m_unlockedBase = null;

	private PeopleItemModel m_model;
	private Action<PeopleItemModel> m_onInvite;

	public void Setup( PeopleItemModel model, Action<PeopleItemModel> onInvite ) {
		// 未訪問が見えていないので
		var go = m_lockedBase.transform.FindChild( "chara/Label Name" );
		if ( go!=null ) {
			go.GetComponent<UILabel>().text = "미방문";
		}

		m_model = model;
		m_onInvite = onInvite;

		// Index i of favorites drives label i and base i, so favorites needs at least as many
		// entries as m_favoliteText. An empty entry hides its base.
		for ( int i = 0; i < m_favoliteText.Length; ++i ) {
			m_favoliteText[i].text = model.favorites[i];
			m_favoliteBase[i].SetActive( !string.IsNullOrEmpty( model.favorites[i] ) );
		}
		foreach( var i in m_unitName ) {
			i.text = model.card.name;
		}
		// Only the base at index rarity - 1 is shown; rarity 2 shows m_unitBase[1].
		for ( int i = 0; i < m_unitBase.Length; ++i ) {
			m_unitBase[i].SetActive( model.rarity == i+1 );
		}

		m_lockedBase.SetActive( !model.have );
		m_unlockedBase.SetActive( model.have );

		m_unitTexture.gameObject.SetActive( false );
		if ( model.have ) {
			string path = model.card.GetImagePath( CardModel.Param.ImageKind.Icon );
			Singleton<ResourceManager>.I.LoadAsyncRequest( path, this, asset => {
				if ( asset.Error == 0 ) {
					// A destroyed Unity object compares as false, so a row destroyed before the
					// load finishes skips setting the texture.
					if ( !this/*OnDestroyされている*/ ) {
						return;
					}
					var tex = asset.asset as Texture2D;
					m_unitTexture.mainTexture = tex;
					m_unitTexture.gameObject.SetActive( true );
				}
			}, true, false, true );
		}
	}

	/// <summary>
	/// Releases the loads requested with this row as owner. The call is skipped when IsValid
	/// reports no manager.
	/// </summary>
	protected void OnDestroy() {
		if ( Singleton<ResourceManager>.IsValid() ) {
			Singleton<ResourceManager>.I.Unload( this );
		}
	}

	public void OnShowDetail() {
	}

	public void OnButtonInvite() {
		Util.SafeInvoke( m_onInvite, m_model );
	}
}
