/*
 * The level exit. Open is called with a chest count: below 2 it opens the portal directly,
 * otherwise it adds one crystal to the holder and opens the portal only when that crystal was the
 * last. Once the portal is activated, the player entering it while not falling and able to move
 * triggers the end: the character freezes, gravity changes are blocked, the end effect plays and
 * EndLevel is called. Both open paths move the camera to the portal and re-enable the game menu at
 * the end.
 */
using UnityEngine;
using System.Collections;

public class Portal : MonoBehaviour {
    Game game;
    Character character;
    CameraController cam;
    public Transform camTarget1;
    public Transform camTarget2;
    public ParticleSystem particles;
    public ParticleSystem endEffectParticles;
    public MeshRenderer mesh;
    public bool isActivated;
    bool isTriggered;
    public PortalCrystalHolder portalCrystalHolder;

    void Start () {
        game = GameObject.Find("Game").GetComponent<Game>();
        character = game.character;
        cam = game.camControl;
        mesh.enabled = false;
        isActivated = false;
        endEffectParticles.GetComponent<Renderer>().enabled = false;
    }

    void OnTriggerEnter (Collider other) {
        // isTriggered makes the end sequence run only once.
        if (other.CompareTag("Player") && isActivated && !isTriggered && !character.isFalling && character.allowMovement) {
            isTriggered = true;
            character.Freeze();
            game.allowGravityChange = false;
            // START SHIP END FX
            endEffectParticles.GetComponent<Renderer>().enabled = true;
            endEffectParticles.Play();
            // TURN OFF GAME
            game.gameMenu.EndLevel();
        }
    }

    public void Open (int numOfChests) {
        if (numOfChests < 2) {
            StartCoroutine(OpenPortal());
        } else {
            StartCoroutine(AddCrystal());
        }
    }

    IEnumerator AddCrystal () {
        // IsNextLast is asked before holder.AddCrystal advances its index, so it refers to the
        // crystal about to be placed. The last one gets a longer camera value, 5 instead of 3.
        bool isLast = portalCrystalHolder.IsNextLast();
        if (isLast) {
            cam.MoveToPortal(camTarget1, camTarget2, 5f);
        } else {
            cam.MoveToPortal(camTarget1, camTarget2, 3f);
        }

        yield return new WaitForSeconds(2.5f);
        portalCrystalHolder.AddCrystal();
        character.audioFX.PlayThird(20);

        // On the last-crystal path the menu returns about 7.95 seconds after the start; otherwise
        // it returns after 7.5 seconds.
        yield return new WaitForSeconds(3f);
        if (isLast) {
            particles.Play();

            character.audioFX.PlaySecondary(14); // plays portal sound

            yield return new WaitForSeconds(0.45f);
            mesh.enabled = true;
            // The portal accepts the player only from the frame its mesh appears, 0.45 seconds
            // after the particles start.
            isActivated = true;

            yield return new WaitForSeconds(2f);
            game.gameMenu.AllowUse(true);
        } else {
            yield return new WaitForSeconds(2f);
            game.gameMenu.AllowUse(true);
        }
    }

    IEnumerator OpenPortal () {
        
        cam.MoveToPortal(camTarget1, camTarget2, 2.8f);
        yield return new WaitForSeconds(2.5f);
        particles.Play();

        character.audioFX.PlaySecondary(14); // plays portal sound

        yield return new WaitForSeconds(0.45f);
        mesh.enabled = true;
        isActivated = true;

        yield return new WaitForSeconds(2f);
        game.gameMenu.AllowUse(true);
    }

    void Update () {}
}
