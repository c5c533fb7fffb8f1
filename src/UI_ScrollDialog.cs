/*
 * A UI_Dialog variant that, after the body is laid out, stretches the body BoxCollider for the
 * plain or encoded label to that label's height, keeping its width and depth.
 */
using UnityEngine;

//Inherit Class..
public class UI_ScrollDialog : UI_Dialog
{
    [SerializeField] private BoxCollider bodyCollider = null;
    [SerializeField] private BoxCollider bodyEncCollider = null;

    protected override void PostSetupBodySize(bool isEncoding)
    {

        if (isEncoding)
        {
            var size = bodyEncCollider.size;
            size.y = m_LabelBodyEnc.height;
            bodyEncCollider.size = size;
            
        }
        else
        {
            var size = bodyCollider.size;
            size.y = m_LabelBody.height;
            bodyCollider.size = size;
        }
        
    
    }
}
