using UnityEngine;

public class RopeAnchor : MonoBehaviour {

	public GameObject Blip;

	HingeJoint joint;

	/// <summary>
	/// Adds a new hinge each call, swinging about the back axis at this object's origin and
	/// connected to Blip's rigidbody.
	/// </summary>
	public void AttachRope() {
		joint = this.gameObject.AddComponent<HingeJoint>();
		joint.axis = Vector3.back;
		joint.anchor = Vector3.zero;
		joint.connectedBody = Blip.GetComponent<Rigidbody>();
	}
	
	/// <summary>
	/// Removes only the hinge from the latest AttachRope.
	/// </summary>
	public void Release() {
		Destroy (joint);
	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
