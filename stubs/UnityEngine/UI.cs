// Stand-in for the Unity engine: UI components and pointer events, as state only.
namespace UnityEngine.EventSystems
{
	public class UIBehaviour : MonoBehaviour {
	}

	public interface IEventSystemHandler {
	}

	public interface IPointerDownHandler : IEventSystemHandler {
		void OnPointerDown(PointerEventData eventData);
	}

	public interface IPointerUpHandler : IEventSystemHandler {
		void OnPointerUp(PointerEventData eventData);
	}

	public interface IDragHandler : IEventSystemHandler {
		void OnDrag(PointerEventData eventData);
	}

	public class BaseEventData {
	}

	public class PointerEventData : BaseEventData {
		public Vector2 position { get; set; }
	}
}

namespace UnityEngine.UI
{
	using UnityEngine.EventSystems;

	public class Graphic : UIBehaviour {
	}

	public class MaskableGraphic : Graphic {
	}

	public class Text : MaskableGraphic {
		public string text { get; set; }
	}

	public class Image : MaskableGraphic {
		public Sprite sprite { get; set; }
	}

	public class Selectable : UIBehaviour {
		public bool interactable { get; set; }
		public Image image { get; set; }

		public Selectable() {
			interactable = true;
		}
	}

	/// <summary>
	/// This Button has no onClick event, unlike Unity's, so nothing can listen for clicks.
	/// </summary>
	public class Button : Selectable {
	}

	public class Slider : Selectable {
		public float value { get; set; }
	}
}
