/*
 * A pickup that, once the player enters its trigger, hides its mesh, removes its glimmer, plays
 * two particle effects, reports crystalColor to the Game object and destroys itself three seconds
 * later. Until it is picked up, Update spins the two glimmer quads in opposite directions using
 * unscaled time, so they keep turning whatever the time scale is.
 */
using UnityEngine;
using System.Collections;

public class Crystal : MonoBehaviour {
    public string crystalColor;
    public GameObject glimmer;
    public Transform glimmerQuad1;
    public Transform glimmerQuad2;
    bool alive = true;
    ParticleSystem[] particles;
    Game game;
    Renderer crystalMesh;
    bool triggered;

    void Start () {
        game = GameObject.Find("Game").GetComponent<Game>();
        crystalMesh = GetComponentInChildren<Renderer>();
        particles = GetComponentsInChildren<ParticleSystem>();
    }

    void OnTriggerEnter (Collider other) {

        // The triggered flag keeps the crystal from being counted again while it waits out the
        // three seconds before it is destroyed.
        if (other.CompareTag("Player") && !game.character.WillTeleport && !triggered) {

            triggered = true;

            game.character.audioFX.PlayThird(15);
            crystalMesh.enabled = false;
            // With alive false, Update stops rotating the glimmer quads.
            alive = false;
            Destroy(glimmer);

            // YELLOW DOME
            particles[0].GetComponent<Renderer>().enabled = true;
            particles[0].Play();

            // STARS
            particles[1].GetComponent<Renderer>().enabled = true;
            particles[1].Play();

            game.AddCrystal(crystalColor);

            StartCoroutine(DestroySelf());
        }
    }

    IEnumerator DestroySelf () {
        // Three seconds gives both particle effects time to play before their renderers are
        // switched off and the object is removed.
        yield return new WaitForSeconds(3f);
        particles[0].GetComponent<Renderer>().enabled = false;
        particles[1].GetComponent<Renderer>().enabled = false;
        Destroy(this.gameObject);
    }

    void Update () {
        if (alive) {
            glimmerQuad1.Rotate(new Vector3(0f, 1f, 0f), 30f * Time.unscaledDeltaTime);
            glimmerQuad2.Rotate(new Vector3(0f, -1f, 0f), 20f * Time.unscaledDeltaTime);
        }
    }
}
