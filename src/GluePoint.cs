/*
 * Empty component; its Start and Update do nothing.
 */
using UnityEngine;

public class GluePoint : MonoBehaviour {

	void Start () {
	
	}
	
	void Update () {
	
	}
}
