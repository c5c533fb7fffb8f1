/*
 * Pulses the check icon through the shared NewAnimation scale tween. If m_PlayAutomatically is
 * set, the pulse starts in Start. If m_RefreshAutomatically is also set, it restarts on each
 * enable and stops on each disable.
 */
using UnityEngine;

public class UI_CheckIcon : MonoBehaviour
{
    /// <summary>
    /// StopAnimation stops tweens by this name, so it only reaches a tween that carries the same
    /// name.
    /// </summary>
    private const string ITWEEN_ANIM_NAME = "NewAnim";

    public GameObject m_CheckIcon;

    public bool m_PlayAutomatically;
    public bool m_RefreshAutomatically;

    // Use this for initialization
    public void Start()
    {
        if (this.m_PlayAutomatically)
        {
            this.PlayAnimation();
        }
    }

    public void OnEnable()
    {
        // Both flags are required. With only m_PlayAutomatically set, the pulse starts once in
        // Start and is not restarted on re-enable.
        if (this.m_PlayAutomatically && this.m_RefreshAutomatically)
        {
            this.PlayAnimation();
        }
    }

    public void OnDisable()
    {
        if (this.m_PlayAutomatically && this.m_RefreshAutomatically)
        {
            StopAnimation();
        }
    }

    public void PlayAnimation()
    {
        // Passes two scales, 0.85 and 0.7 on x and y with z left at 1, and no callback.
        UI_NewIconButtonBase.NewAnimation(new Vector3(0.85f, 0.85f, 1.0f), new Vector3(0.7f, 0.7f, 1.0f), this.m_CheckIcon, null);
    }

    public void StopAnimation()
    {
        iTween.StopByName(this.m_CheckIcon, ITWEEN_ANIM_NAME);
    }
}
