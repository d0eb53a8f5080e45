/*
 * Scrolls a panel upward at 120 units per second between StartScroll and EndScroll, wrapping it
 * from above 1040 back to -1000, a loop of about 17 seconds.
 */
using UnityEngine;
using System.Collections;

public class ScrollPanel : MonoBehaviour {
	public RectTransform panel;
	private bool keepScrolling;

	// Use this for initialization
	void Start () {
	}

	public void StartScroll() {
		// The flag check stops a second scroll coroutine from starting while one is running.
		if (!keepScrolling) {
			keepScrolling = true;
			StartCoroutine (Scroll ());
		}
	}

	public void EndScroll() {
		if (keepScrolling) {
			keepScrolling = false;
			panel.localPosition = new Vector3(0, -1000, 0);
		}
	}

	private IEnumerator Scroll() {
		float speed = 120;
		while (keepScrolling) {
			panel.Translate(new Vector3(0, speed*Time.deltaTime, 0));
			if (panel.localPosition.y > 1040) {
				panel.localPosition = new Vector3(0, -1000, 0);
			}
			yield return null;
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
