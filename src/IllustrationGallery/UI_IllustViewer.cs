/*
 * Shows a texture at its own pixel size until it is tapped. Close clears the texture and runs the
 * callback given to Open, once.
 */
using System;
using UnityEngine;

namespace IllustrationGallery {
/// <summary>
/// Full-screen view of one illustration; a tap closes it.
/// </summary>
public class UI_IllustViewer : MonoBehaviour {
    [SerializeField] UITexture m_Texture = null;

    private Action m_OnClose;

    public Texture CurrentTexture { get { return m_Texture.mainTexture; } }

    public void Open( Texture texture, Action onCompleteOpen, Action onClose ) {
        m_OnClose = onClose;
        m_Texture.mainTexture = texture;
        // A null texture leaves the widget at its previous size.
        if( texture != null ) {
            m_Texture.width = texture.width;
            m_Texture.height = texture.height;
        }
        Util.SafeInvoke( onCompleteOpen );
    }

    public void Close() {
        m_Texture.mainTexture = null;
        Action onClose = m_OnClose;
        // Cleared before the call, so a Close made during or after the callback does not run it
        // again.
        m_OnClose = null;
        Util.SafeInvoke( onClose );
    }

    private void OnClick() {
        Close();
    }
}
}
