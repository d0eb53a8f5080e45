/*
 * Hides the renderer on its own GameObject once, when the object starts.
 */
using UnityEngine;

public class MakeInvisible : MonoBehaviour
{

	void Start ()
	{
		GetComponent<Renderer> ().enabled = false;
	}
}
