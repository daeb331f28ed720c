/*
 * Rejects every raycast, so pointer input passes through this UI element.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIRayIgnore : MonoBehaviour,ICanvasRaycastFilter{

    public bool IsRaycastLocationValid(Vector2 screenPoint, Camera eventCamera)
    {
        return false;
    }
}
