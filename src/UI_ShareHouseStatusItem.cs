/*
 * Character status row that shows the heart level, a max badge when heartLevel equals
 * heartLevelMax, a heart progress bar and a portrait, and passes its model to onSelect when
 * tapped.
 */
using System;
using UnityEngine;

public class UI_ShareHouseStatusItem : MonoBehaviour {

	[SerializeField] protected UILabel m_heartLevel = null;
	[SerializeField] protected GameObject m_heartMax = null;
	[SerializeField] protected UIProgressBar m_heartbar = null;
	[SerializeField] protected UITexture m_characterImage = null;
	[SerializeField] protected GameObject m_selectedFrame = null;

	private ShareHouseStatusModel.EventCharactorModel m_model;
	private Action<ShareHouseStatusModel.EventCharactorModel> m_onSelect;

	public ShareHouseStatusModel.EventCharactorModel Model { get { return m_model; } }

	public void Setup( ShareHouseStatusModel.EventCharactorModel model, Action<ShareHouseStatusModel.EventCharactorModel> onSelect, Texture2D image ) {
		m_model = model;
		m_onSelect = onSelect;

		m_heartLevel.text = model.heartLevel.ToString();
		m_heartMax.SetActive( model.heartLevel == model.heartLevelMax );
		// Float division, so heart 30 out of heartMax 120 fills the bar to 0.25.
		m_heartbar.value = (float)model.heart / (float)model.heartMax;
		m_characterImage.mainTexture = image;
		m_selectedFrame.SetActive( false );
	}

	public void OnButtonSelect() {
		// Calls m_onSelect directly, so Setup must run before this button is used.
		m_onSelect( m_model );
	}

	public void SetSelect( bool select ) {
		m_selectedFrame.SetActive( select );
	}
}
