using UnityEngine;

/// <summary>
/// Chain (continuous hit) counter of the HUD: "N CHAIN". It is hidden while the chain count is
/// zero or less.
/// </summary>
public class ChainLogo : MonoBehaviour
{
	[SerializeField]
	private UILabel m_LabelNumber;
	[SerializeField]
	private UILabel m_LabelChain;

	public int Number { get; private set; }

	public void SetupNumber(int number)
	{
		Number = number;
		if (number <= 0)
		{
			gameObject.SetActive(false);
			return;
		}
		gameObject.SetActive(true);
		m_LabelNumber.text = number.ToString();
		m_LabelChain.text = "CHAIN";
		// Each new hit pops the number.
		iTween.Stop(m_LabelNumber.gameObject);
		m_LabelNumber.transform.localScale = Vector3.one;
		iTween.PunchScale(m_LabelNumber.gameObject, iTween.Hash("x", 0.4f, "y", 0.4f, "time", 0.3f));
	}

	public void SetColor(Color numberColor, Color chainColor)
	{
		m_LabelNumber.color = numberColor;
		// The caption fades together with the number.
		chainColor.a = numberColor.a;
		m_LabelChain.color = chainColor;
	}
}
