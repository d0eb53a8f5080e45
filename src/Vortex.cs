/*
 * Once started is set, scrolls the main texture offset of one material by 0.5 per second along v
 * and spins the object about its local z at 60 degrees per second.
 */
using UnityEngine;

public class Vortex : MonoBehaviour {

	private Vector2 uvAnimationRate = new Vector2( 0.0f, 0.5f );
	private string  textureName     = "_MainTex";
	public Transform camTarget;
	private float speedOfRotation = 60f;
	public bool started;
	private int materialIndex = 0;
	private Vector2 uvOffset = Vector2.zero;
	private MeshRenderer rend;

	void Start () {
		rend = GetComponent<MeshRenderer>();
	}

	void Update () {
		if (started) {
			// The offset keeps growing while the renderer is hidden, so the scroll resumes further
			// along.
			uvOffset += ( uvAnimationRate * Time.deltaTime );
			if ( rend.enabled )
			{
				rend.materials[ materialIndex ].SetTextureOffset( textureName, uvOffset );
			}
			transform.Rotate (new Vector3(0,0,1),speedOfRotation*Time.deltaTime);
		}
	}
}
