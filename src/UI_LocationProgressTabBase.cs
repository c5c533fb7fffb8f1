using UnityEngine;

/// <summary>
/// Base of the quest progress tabs shown over a location's quest list in place of its name; the
/// prefab named by the location's additional info carries a subclass that draws the progress.
/// </summary>
public class UI_LocationProgressTabBase : MonoBehaviour
{
	protected LocationAdditionalInfo m_Info;

	public virtual void Setup(LocationAdditionalInfo info)
	{
		m_Info = info;
	}
}
