/*
 * Stores a single gravity direction number on its object; it has no behavior of its own.
 */
using UnityEngine;

public class TeleportTarget : MonoBehaviour {

	public int gravityDirection;
}
