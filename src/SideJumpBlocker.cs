/*
 * Empty component: its Start and Update do nothing.
 */
using UnityEngine;

public class SideJumpBlocker : MonoBehaviour {

	void Start () {
	}
	void Update () {
	}
}
