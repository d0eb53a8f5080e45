/*
 * Lets the character hook-jump to a target when its indicator is touched, and tracks how many
 * Unblock calls remain before the jump point unlocks. Start locks the indicator if blocked is
 * positive. The last Unblock unlocks the indicator and plays an effect that spins and bobs a
 * particle system for about two seconds.
 */
using UnityEngine;
using System.Collections;

public class SideJump : MonoBehaviour {

	public Transform target;
	private HookShooter hookShooter;

	public ParticleSystem unblockFX;

	private bool playFX = true;
	private Game game;

	/// <summary>
	/// Number of Unblock calls needed; any value above 0 locks the indicator at start.
	/// </summary>
	public int blocked;

	void Start () {
		unblockFX.GetComponent<Renderer>().enabled = false;
		game = GameObject.Find ("Game").GetComponent<Game>();
		hookShooter = game.character.GetComponent<HookShooter>();
		if (blocked > 0) {
			GetComponentInChildren<Indicator>().SetLocked ();
		}
	}

	public void IndicatorTouched () {
		hookShooter.SideJump (target.position, target.rotation);
	}

	public void Unblock () {
		blocked --;
		// Reaching 0 (or less) triggers the effect and unlocks the indicator.
		if (blocked < 1 ) {
			StartCoroutine (PlayUnblockFX ());
			GetComponentInChildren<Indicator>().SetUnlocked();
		}
	}

	IEnumerator PlayUnblockFX () {
		float playedTime = 0f;
		float playTime = 2f;
		// The bob runs along z, moving 3 units down from the starting z.
		float posZStart = unblockFX.transform.position.z;
		float posZEnd = posZStart - 3;

		float distance = 0;
		bool dirUp = true;
		unblockFX.GetComponent<Renderer>().enabled = true;
		unblockFX.Play ();
		// Distance resets to 0 each time it passes 1, so the loop ends only once playFX goes false
		// after about two seconds.
		while (distance <= 1 && playFX) {
			playedTime += 1 * Time.deltaTime;
			distance += 1 * Time.deltaTime;
			float posZ;
			if (dirUp) {
				posZ = Mathf.Lerp (posZStart, posZEnd, distance);
			} else {
				posZ = Mathf.Lerp (posZEnd, posZStart, distance);
			}
			if (distance > 1) {
				distance = 0;
				if (dirUp) {
					dirUp = false;
				} else {
					dirUp = true;
				}
			}
			// Circles the effect around this object's position about the z axis at 1500 degrees
			// per second.
			unblockFX.transform.RotateAround(transform.position, new Vector3(0,0,1), 1500 * Time.deltaTime);
			unblockFX.transform.position = new Vector3(unblockFX.transform.position.x, unblockFX.transform.position.y, posZ);
			if (playedTime > playTime) {
				playFX = false;
			}
			yield return null;
		}
		unblockFX.Stop();
		// Waits before hiding the renderer so already emitted particles can finish.
		yield return new WaitForSeconds(2);
		unblockFX.GetComponent<Renderer>().enabled = false;
	}
}
