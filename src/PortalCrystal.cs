/*
 * One crystal on the portal's holder. It starts with its mesh and its two particle systems hidden.
 * Show turns the crystal on and plays both particle systems, then hides their renderers again
 * after five seconds while the crystal stays visible. SetColor shifts the texture offset on one
 * material to choose one of four colors.
 */
using UnityEngine;
using System.Collections;

public class PortalCrystal : MonoBehaviour {
    public ParticleSystem part1;
    public ParticleSystem part2;
    public MeshRenderer crystalRenderer;
    int materialIndex;
    MeshRenderer rend;
    string textureName = "_MainTex";
    Vector2[] clrUvOffset = new Vector2[4];

    /// <summary>
    /// clr must be 0 to 3. rend is set in Start, so a call before Start fails. materialIndex is
    /// never set in this class, so material 0 is used.
    /// </summary>
    public void SetColor (int clr) {
        rend.materials[materialIndex].SetTextureOffset(textureName, clrUvOffset[clr]);
    }

    public void Show () {
        StartCoroutine(PlayParticles());
    }

    public void Unhide () {
        crystalRenderer.enabled = true;
    }

    public void Hide () {
        crystalRenderer.enabled = false;
    }

    IEnumerator PlayParticles () {

        part1.GetComponent<Renderer>().enabled = true;
        part2.GetComponent<Renderer>().enabled = true;
        part1.Play();
        part2.Play();
        crystalRenderer.enabled = true;

        // After five seconds only the particle renderers are switched off; the crystal stays
        // visible.
        yield return new WaitForSeconds(5f);

        part1.GetComponent<Renderer>().enabled = false;
        part2.GetComponent<Renderer>().enabled = false;
    }

	void Start () {
        part1.GetComponent<Renderer>().enabled = false;
        part2.GetComponent<Renderer>().enabled = false;
        crystalRenderer.enabled = false;
        rend = GetComponent<MeshRenderer>();

        // The four offsets step by 0.11 along U, from -0.33 for index 0 up to 0 for index 3.
        clrUvOffset[ 0 ] = new Vector2( -0.33f, 0f );
        clrUvOffset[ 1 ] = new Vector2( -0.22f, 0f );
        clrUvOffset[ 2 ] = new Vector2( -0.11f, 0f );
        clrUvOffset[ 3 ] = new Vector2( 0f, 0f );
	}
}
