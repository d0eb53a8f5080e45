/*
 * Scrolls one texture on one material of this object's MeshRenderer, cached in Start, at
 * uvAnimationRate units per second once started is set.
 */
using UnityEngine;

public class AnimateUV : MonoBehaviour {
	public Vector2 uvAnimationRate = new Vector2( 1.0f, 0.0f );
	public string textureName = "atlasalpha";
	public int materialIndex = 0;
	private Vector2 uvOffset = Vector2.zero;
	public bool started = false;
	private MeshRenderer rend;

	void LateUpdate() 
	{
	}

	void Start() {
		rend = GetComponent<MeshRenderer>();
	}
	
	void Update() 
	{ 
		if (started) {
			uvOffset += ( uvAnimationRate * Time.deltaTime );
			// The offset keeps growing while the renderer is hidden, so the scroll position stays
			// continuous when it is shown again.
			if ( rend.enabled )
			{
				rend.materials[ materialIndex ].SetTextureOffset( textureName, uvOffset );
			}
		}
	}
}
