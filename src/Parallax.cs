/*
 * Scrolls one material's texture offset by the body's x/y velocity, scaled by 0.01 per second, and
 * writes the offset only while the renderer is enabled.
 */
using UnityEngine;

public class Parallax : MonoBehaviour
{

	// Just add this script to the Mesh as a component
	public Rigidbody body;
	public Vector2 uvAnimationRate = new Vector2 (1.0f, 0.0f);
	public string textureName = "_MainTex";
	public int materialIndex;
	Vector2 uvOffset = Vector2.zero;
	MeshRenderer rend;

	void Start ()
	{
		rend = GetComponent<MeshRenderer> ();
	}

	void Update ()
	{
		// The body's velocity replaces any inspector rate every frame; e.g. a velocity of (5, 0)
		// moves the offset 0.05 per second in x.
		uvAnimationRate = new Vector2 (body.velocity.x, body.velocity.y);
		uvOffset += (uvAnimationRate * 0.01f * Time.deltaTime);
		if (rend.enabled) {
			rend.materials [materialIndex].SetTextureOffset (textureName, uvOffset);
		}
	}
}
