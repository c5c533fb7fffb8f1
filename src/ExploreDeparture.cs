/*
 * Starts the ship, background, camera and town animations together when the departure plays.
 */
using UnityEngine;

public class ExploreDeparture : MonoBehaviour
{
	[SerializeField]
	private Animation m_CameraAnimation;
	
	[SerializeField]
	private Animation m_BGAnimation;
	
	[SerializeField]
	private Animation m_TownAnimation;
	
	public Animation m_ShipAnimation;

	public void Play()
	{
		m_ShipAnimation.Play();
		m_BGAnimation.Play();
		m_CameraAnimation.Play();
		m_TownAnimation.Play();
	}
}
