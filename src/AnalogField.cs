/*
 * Enlarges an AnalogController's touch area: while the stick is idle, a pointer entering here is
 * passed on as entering the stick, and drags here are redirected to it.
 */
using UnityEngine;
using UnityEngine.EventSystems;
public class AnalogField : MonoBehaviour, IPointerEnterHandler, IDragHandler {
    public AnalogController analogController;
    public void OnPointerEnter(PointerEventData eventData) {
        if (!analogController.analogData.isActive) {
            eventData.pointerEnter = analogController.gameObject;
            analogController.OnPointerEnter(eventData);
        }
    }

    public void OnDrag(PointerEventData eventData) {
        eventData.pointerDrag = analogController.gameObject;
    }
}
