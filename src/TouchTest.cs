using UnityEngine;
using UnityEngine.EventSystems;

public class TouchTest : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler {

	public Transform cube;

	/// <summary>
	/// Moves the cube to the pointer's screen x and y on press, keeping its z. Drag and release do
	/// nothing.
	/// </summary>
	public void OnPointerDown(PointerEventData data) {
		cube.position = new Vector3(data.position.x, data.position.y, cube.position.z);
	}

	public void OnDrag(PointerEventData data) {
	}

	public void OnPointerUp(PointerEventData data) {
	}

	void Start() {
		
	}

	void Update() {

	}
}
