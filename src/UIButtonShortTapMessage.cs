/*
 * Forwards a global short-tap gesture to a target as a message, but only when a raycast from the
 * UI camera at the tap point hits this object's own collider first. The receiver gets this
 * component and can read the tap position from m_Pos.
 */
using UnityEngine;

[AddComponentMenu("NGUI/Interaction Ex/Button Short Tap Message")]
public class UIButtonShortTapMessage : MonoBehaviour 
{
    public GameObject m_Target;
    public Vector2 m_Pos;
    public string m_FunctionName = "OnShortTap";
	
    void Start()
    {
        Gesture.onShortTapE += new Gesture.ShortTapHandler(OnShortTap);
    }

    void OnDestroy()
    {
        Gesture.onShortTapE -= new Gesture.ShortTapHandler(OnShortTap);
    }

    void OnShortTap( Vector2 pos )
    {
        // Stored before the hit test, so m_Pos holds the latest tap this instance saw, whether or
        // not it hit.
        m_Pos = pos;

        bool bRayCast = RayCast(m_Pos);
        if (false == bRayCast)
            return;

        // An empty name falls back to OnClickDragArea, not to the field's initial OnShortTap.
        if (string.IsNullOrEmpty(m_FunctionName))
            m_FunctionName = "OnClickDragArea";

        if (null == m_Target)
            m_Target = this.gameObject;

        m_Target.SendMessage(m_FunctionName, this, SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// Uses the same ray, layer mask and distance rules as the drag-message component, and returns
    /// true only when the nearest hit is this object.
    /// </summary>
    private bool RayCast(Vector2 pos)
    {
        Ray ray = Singleton<UIManager>.I.UICamera.camera.ScreenPointToRay(pos);
        int mask = Singleton<UIManager>.I.UICamera.camera.cullingMask & (int)Singleton<UIManager>.I.UICamera.eventReceiverMask;
        float dist = Singleton<UIManager>.I.UICamera.rangeDistance > 0f ? Singleton<UIManager>.I.UICamera.rangeDistance : Singleton<UIManager>.I.UICamera.camera.farClipPlane - Singleton<UIManager>.I.UICamera.camera.nearClipPlane;
        RaycastHit hit;
        if (false == Physics.Raycast(ray, out hit, dist, mask))
            return false;

        return hit.collider.gameObject == this.gameObject;
    }
}
