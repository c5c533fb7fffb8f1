/*
 * Opens and closes a gallery help panel and slides its button between local x -300 and the origin
 * with iTween. OnOpenGalleryDescription opens the gallery help notification URL through
 * NotificationManager.
 */
using UnityEngine;

public class GalleryHelpItem : MonoBehaviour
{
	[SerializeField] GameObject m_galleryHelpButton;

	public void Open()
	{
		gameObject.SetActive(true);
	}

	public void Close()
	{
		gameObject.SetActive(false);
	}

	public void ScreenIn(float time = 1.0f)
	{
		// A zero time snaps the button into place instead of starting a tween with no duration.
		if (time == 0)
        {
			m_galleryHelpButton.transform.localPosition = Vector3.zero;
			return;
        }

		m_galleryHelpButton.transform.localPosition = new Vector3(-300, 0);
		iTween.MoveTo(m_galleryHelpButton, iTween.Hash(
			"position", Vector3.zero,
			"islocal", true,
			"time", time,
			"easetype", iTween.EaseType.easeOutExpo
		));
	}
	public void ScreenOut(float time = 1.0f)
    {
		if (time == 0)
		{
			m_galleryHelpButton.transform.localPosition = new Vector3(-300, 0);
			return;
		}

		// The start position is set first, so the tween always covers the full 300 units from
		// wherever the button was.
		m_galleryHelpButton.transform.localPosition = Vector3.zero;
		iTween.MoveTo(m_galleryHelpButton, iTween.Hash(
			"position", new Vector3(-300, 0),
			"islocal", true,
			"time", time,
			"easetype", iTween.EaseType.easeOutExpo
		));
	}

	void OnOpenGalleryDescription(GameObject buttonObj)
	{
		string url = GlobalDataManager.NotificationUrl_GalleryHelp;
		Singleton<NotificationManager>.I.Open(url, null, true);
	}
}
