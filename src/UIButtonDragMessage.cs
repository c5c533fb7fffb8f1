/*
 * Listens to global Gesture drag events and, for drags that begin on this object's collider, sends
 * a message to a target on each drag update. OnDraggingStart arms the component only when a
 * raycast from the UI camera hits this object. OnDragging reports while armed and exposes LastPos
 * and Direction, and OnDraggingEnd disarms it.
 */
using UnityEngine;
[AddComponentMenu("NGUI/Interaction Ex/Button Drag Message")]
public class UIButtonDragMessage : MonoBehaviour
{
    public GameObject m_Target;
    public Vector2 LastPos
    {
        get;
        private set;
    }

    public Vector2 Direction
    {
        get;
        private set;
    }

    /// <summary>
    /// Set only by a drag start that hits this object and cleared by every drag end, so drags that
    /// begin elsewhere are ignored.
    /// </summary>
    private bool m_RecvDragEvent = false;
    public string m_FunctionName = "OnDrag";
		

	// Use this for initialization
	void Start () 
    {
        Gesture.onDraggingE += new Gesture.DraggingHandler(OnDragging);
        Gesture.onDraggingStartE += new Gesture.DraggingStartHandler( OnDraggingStart );
        Gesture.onDraggingEndE += new Gesture.DraggingEndHandler(OnDraggingEnd);
    }   

    private void OnDestroy()
    {
        Gesture.onDraggingE -= new Gesture.DraggingHandler(OnDragging);
        Gesture.onDraggingStartE -= new Gesture.DraggingStartHandler(OnDraggingStart);
        Gesture.onDraggingEndE -= new Gesture.DraggingEndHandler(OnDraggingEnd);
    }

    private void OnDragging( DragInfo info )
    {
        if (false == m_RecvDragEvent)
            return;

        // Gives the movement since the previous update: LastPos (10,20) and info.pos (13,18) give
        // Direction (3,-2). Receivers read it before LastPos advances below.
        Direction = info.pos - LastPos;

        if (string.IsNullOrEmpty(m_FunctionName))
            m_FunctionName = "OnDrag";

        if (null == m_Target)
            m_Target = this.gameObject;

        // Passes the component itself, so the receiver reads LastPos and Direction from it.
        // DontRequireReceiver makes a target without that method a silent no-op.
        m_Target.SendMessage(m_FunctionName, this, SendMessageOptions.DontRequireReceiver);

        LastPos = info.pos;
    }

    private void OnDraggingStart(DragInfo info)
    {
        bool bRayCast = RayCast(info.pos);
        if (false == bRayCast)
            return;

        // Seeding LastPos here makes the first Direction relative to the drag's starting point.
        LastPos = info.pos;
        m_RecvDragEvent = true;
    }

    private void OnDraggingEnd(DragInfo info)
    { 
        m_RecvDragEvent = false;
    }

    private bool RayCast( Vector2 pos )
    {
        Ray ray = Singleton<UIManager>.I.UICamera.camera.ScreenPointToRay(pos);
        int mask = Singleton<UIManager>.I.UICamera.camera.cullingMask & (int)Singleton<UIManager>.I.UICamera.eventReceiverMask;
        // Uses the UI camera's rangeDistance when it is positive, otherwise the full clip span:
        // near 0.3 and far 100 give 99.7.
        float dist = Singleton<UIManager>.I.UICamera.rangeDistance > 0f ? Singleton<UIManager>.I.UICamera.rangeDistance : Singleton<UIManager>.I.UICamera.camera.farClipPlane - Singleton<UIManager>.I.UICamera.camera.nearClipPlane;
        RaycastHit hit;
        if (false == Physics.Raycast(ray, out hit, dist, mask))
            return false;

        // Only the nearest hit counts, so another collider in front of this object blocks the
        // drag.
        return hit.collider.gameObject == this.gameObject;
    }
}
