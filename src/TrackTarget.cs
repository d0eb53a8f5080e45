/*
 * A waypoint on the glide loop that hides its marker mesh at Start; timeToGetHere is the length in
 * seconds of the leg that ends here.
 */
using UnityEngine;

public class TrackTarget : MonoBehaviour {

    public float timeToGetHere = 1f;

	void Start () {
        GetComponentInChildren<MeshRenderer>().enabled = false;
	}

    void Update () {}
}
