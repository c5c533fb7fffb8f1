/*
 * A clickable map marker that shows either an icon texture loaded asynchronously by name or a
 * default balloon, and forwards presses to a callback. SetUp gathers the widgets and panels on its
 * direct children so that SetDepth can restack them together. Presses are throttled through one
 * timestamp shared by every balloon.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UI_AreaBalloon : MonoBehaviour
{
    [SerializeField]
    protected UITexture m_iconTexture;

    [SerializeField]
    protected GameObject m_defaultBalloon;

    [SerializeField]
    protected Vector3 m_offset;

    protected List<UIWidget> m_widgets = new List<UIWidget>();
    protected List<UIPanel> m_panels = new List<UIPanel>();

    protected Action m_onButton;

    public Vector3 GetOffset()
    {
        return m_offset;
    }

    public void SetOffset(Vector3 offset)
    {
        m_offset = offset;
    }

    public void SetUp(string icon, Action onButton)
    {
        m_onButton = onButton;

        // The icon stays hidden until its texture has loaded, so nothing shows in its place while
        // the load is pending.
        m_iconTexture.gameObject.SetActive(false);
        if (string.IsNullOrEmpty(icon) == false)
        {
            if (m_defaultBalloon)
                m_defaultBalloon.SetActive(false);

            Singleton<ResourceManager>.I.LoadAsyncRequest(icon, this, asset =>
            {
                m_iconTexture.mainTexture = asset.asset as Texture2D;
                m_iconTexture.gameObject.SetActive(true);
            }, true, false, true);
        }
        else
        {
            if (m_defaultBalloon)
                m_defaultBalloon.SetActive(true);
        }

        // Only direct children are scanned, and calling SetUp again appends them to the lists a
        // second time.
        for (int i = 0; i < transform.childCount; ++i)
        {
            Transform child = transform.GetChild(i);

            UIWidget widget = child.gameObject.GetComponent<UIWidget>();
            if (widget)
            {
                m_widgets.Add(widget);
            }

            UIPanel panel = child.gameObject.GetComponent<UIPanel>();
            if (panel)
            {
                m_panels.Add(panel);
            }
        }
    }

    public void SetDepth(int depth)
    {
        foreach (UIWidget widget in m_widgets)
        {
            widget.depth = depth;
        }

        foreach (UIPanel panel in m_panels)
        {
            panel.depth = depth;
        }
    }

    public void OnButton()
    {
        // The timestamp is static, so a press on any balloon blocks presses on all balloons for
        // one second.
        if ((Time.time - _procFrame) < 1.0f)
            return;

        _procFrame = Time.time;

        if (m_defaultBalloon)
            m_defaultBalloon.SetActive(false);

        Util.SafeInvoke(m_onButton);
    }

    /// <summary>
    /// It starts at zero, so every press during the first second of play time is ignored.
    /// </summary>
    static float _procFrame;
}
