using UnityEngine;

/// <summary>
/// The receptionist of a 2D location view: greets the chosen location and goes back to waiting
/// when the map is shown again.
/// </summary>
public class UI_AreaReception : MonoBehaviour
{
	[SerializeField]
	private Animation m_Animation;
	[SerializeField]
	private string m_IdleClip = "idle";
	[SerializeField]
	private string m_GreetClip = "greet";

	public LocationModel.Param SelectedLocation { get; private set; }

	public void OnCompleteOpenArea(UI_Area.Place place)
	{
		if (place == UI_Area.Place.Map)
		{
			SelectedLocation = null;
			m_Animation.Play(m_IdleClip);
		}
	}

	public void OnSelectLocation(LocationModel.Param location)
	{
		SelectedLocation = location;
		m_Animation.Play(m_GreetClip);
	}
}
