/*
 * A small crystal that pops out of a chest. Collect, called by name through SendMessage, hides the
 * mesh, removes the glimmer, plays the particles and destroys the object one second later.
 */
using UnityEngine;
using System.Collections;

public class TinyCrystal : MonoBehaviour {
    public string color = "yellow";
    public Renderer crystalMesh;
    public GameObject glimmer;
    public ParticleSystem particles;
    public void Collect () {
        crystalMesh.enabled = false;
        Destroy(glimmer);
        particles.GetComponent<Renderer>().enabled = true;
        particles.Play();
        StartCoroutine(DestroySelf());
    }

    IEnumerator DestroySelf () {
        yield return new WaitForSeconds(1f);
        particles.GetComponent<Renderer>().enabled = false;
        Destroy(this.gameObject);
    }
}
