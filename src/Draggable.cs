/*
 * Links the character's drag to this object. DragStart registers it with the character. CanMove
 * allows movement only while the grapple point is less than maxDragDistance from the character's
 * body. DragLeft and DragRight forward to MoveLeft and MoveRight receivers on the same object.
 */
using UnityEngine;

public class Draggable : MonoBehaviour
{

	Game game;
	public Transform grapplePoint;
	public float maxDragDistance = 8f;

	public void DragStart ()
	{
		game.character.StartDrag (this);
	}

	public bool CanMove ()
	{
		if (Vector3.Distance (grapplePoint.position, game.character.blipBody.position) < maxDragDistance) {
			return true;
		} else {
			return false;
		}
	}

	public void DragRight ()
	{
		SendMessage ("MoveRight");
	}

	public void DragLeft ()
	{
		SendMessage ("MoveLeft");
	}

	void Start ()
	{
		game = GameObject.Find ("Game").GetComponent<Game> ();
	}

	void Update ()
	{
	}
}
