using System;
using UnityEngine;

/// <summary>
/// The logo announcing that a character joins the party; it shows for DisplayTime seconds, then
/// calls onComplete and removes itself.
/// </summary>
public class LogoPartyJoin : MonoBehaviour
{
	public const float DisplayTime = 3f;

	[SerializeField]
	private UILabel m_NameLabel;

	public CardModel.Param card;
	public Action onComplete;

	private float m_Time;

	private void Start()
	{
		m_NameLabel.text = card != null ? card.name : string.Empty;
	}

	private void Update()
	{
		m_Time += Time.deltaTime;
		if (m_Time < DisplayTime)
		{
			return;
		}
		Action done = onComplete;
		onComplete = null;
		Destroy(gameObject);
		Util.SafeInvoke(done);
	}
}
