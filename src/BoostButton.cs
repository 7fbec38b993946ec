/*
 * Reports through IsTouching whether a pointer is currently over the button; it is set on pointer
 * enter and cleared on exit, enable and disable.
 */
using UnityEngine;
using UnityEngine.EventSystems;
public class BoostButton : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler {
    public bool IsTouching { get { return isTouching; } }

    bool isTouching;

    public void OnPointerExit(PointerEventData eventData)
    {
        isTouching = false;
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        isTouching = true;
    }

    void OnEnable()
    {
        isTouching = false;
    }

    /// <summary>
    /// A disabled button is not touched.
    /// </summary>
    void OnDisable()
    {
        isTouching = false;
    }
}
