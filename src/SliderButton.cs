/*
 * Receives pointer-up events on this object and ignores them.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SliderButton : MonoBehaviour, IPointerUpHandler {

	public void OnPointerUp (PointerEventData eventData) {
	}
}
