/*
 * A crystal that stays hidden at a tenth of its size until Take is called. It then shows its
 * meshes, grows to full size over timeToScaleUp seconds, plays two particle bursts, hides the
 * mesh, reports "green" to the Game object and destroys itself. The whole sequence lasts about
 * timeToScaleUp plus 4.1 seconds.
 */
using UnityEngine;
using System.Collections;

public class GreenCrystal : MonoBehaviour {
    public Renderer crystalMesh;
    public Renderer glimmerMesh1;
    public Renderer glimmerMesh2;
    public GameObject glimmer;
    public float timeToScaleUp = 1f;
    public ParticleSystem particles;
    public ParticleSystem particles2;
    Game game;
    Vector3 startScale = new Vector3(0.1f, 0.1f, 0.1f);
    Vector3 endScale = new Vector3(1f, 1f, 1f);

    void Start () {
        game = GameObject.Find("Game").GetComponent<Game>();
        crystalMesh.enabled = false;
        glimmerMesh1.enabled = false;
        glimmerMesh2.enabled = false;
        particles.GetComponent<Renderer>().enabled = false;
        particles2.GetComponent<Renderer>().enabled = false;
        transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
    }

    public void Take () {
        StartCoroutine(ExecuteTake());
    }

    // EXECUTE
    IEnumerator ExecuteTake () {

        crystalMesh.enabled = true;
        glimmerMesh1.enabled = true;
        glimmerMesh2.enabled = true;

        // rate is the fraction of the growth covered per second: with timeToScaleUp 2 it is 0.5,
        // so distance reaches 1 after about two seconds. A timeToScaleUp of zero gives an infinite
        // rate, and the growth ends in one frame.
        float rate = 1f / timeToScaleUp;
        float distance = 0f;

        while (distance < 1f) {
            distance += Time.deltaTime * rate;
            transform.localScale = Vector3.Lerp(startScale, endScale, distance);
            yield return null;
        }
        // The last step can push distance past 1, so the scale is set to exactly endScale once the
        // loop ends.
        transform.localScale = endScale;

        yield return new WaitForSeconds(0.9f);
        particles.GetComponent<Renderer>().enabled = true;
        particles2.GetComponent<Renderer>().enabled = true;
        particles2.Play();
        yield return new WaitForSeconds(1.4f);
        // A zero emission rate stops particles2 from emitting new particles, but the ones already
        // out are not cleared.
        particles2.SetEmissionRate(0f);
        particles.Play();
        crystalMesh.enabled = false;
        Destroy(glimmer);
        yield return new WaitForSeconds(0.8f);
        game.AddCrystal("green");
        yield return new WaitForSeconds(1f);
        Destroy(this.gameObject);
    }
}
