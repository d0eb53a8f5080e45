using UnityEngine;
using UnityEngine.SceneManagement;

public class WorldSelect : MonoBehaviour {
	public int worldIndex;
	public string worldName;
	public SelectMenu selectMenu;
	public Transform camTarget;
	public Transform camTarget2;
	public Transform camTarget3;
	public MenuPortal portal;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		// Every world object checks each click itself, and only the one whose collider the ray
		// hits first selects itself.
		if (selectMenu.allowWorldSelection) {
			if (Input.GetMouseButtonDown (0)) { //0 is left mouse button, 1 is right mouse button and 2 is middle mouse button
				CheckUse ();
			}
		}
	}

	void CheckUse() {	
		Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
		RaycastHit hit;
		// The nearest collider wins, so an object in front of the world blocks the pick.
		if (Physics.Raycast (ray, out hit)) {
			GameObject hitObj = hit.collider.gameObject;
			if (hitObj == gameObject) {
				selectMenu.WorldSelected (this);
			}
		}
	}
}
