/*
 * A chest the player opens by clicking it. Update passes each left click to CheckUse, which
 * raycasts from the mouse and starts Glide when this object is hit; if allowedDirForPickup is set,
 * the gravity direction must also match. Glide locks the character, gravity changes and the menu,
 * then picks the opening spot and pop-out offsets for the current gravity direction. ExecuteGlide
 * turns and moves the chest, opens it, pops out and credits crystals one by one, may show the
 * schematic pad, then closes and shrinks the chest. Whichever coroutine ends last gives control
 * back.
 */
using UnityEngine;
using System.Collections;

public class LostCrate : MonoBehaviour {

    /// <summary>
    /// -1 lets the chest be opened under any gravity direction; any other value allows it only when
    /// game.currentGravityDirection equals that value.
    /// </summary>
    public int allowedDirForPickup = -1;
    public GameObject yellowCrystal;
    public GameObject blueCrystal;
    public GameObject redCrystal;
    public GameObject schematicPad;
    public int amountOfYellowCrystals;
    public int amountOfBlueCrystals;
    public int amountOfRedCrystals;
    Transform openChestHere;
    Transform[] chestOpenAt; 
    Game game;
    RotateSelf rotSelf;
    Animation anim;
    GameObject crystal;
    GameObject objectToInstantiate;
    int iterator;
    int amountOfCrystals;
    /// <summary>
    /// Glide overwrites these offsets for gravity directions 0 to 3; for any other direction the
    /// previous values stay.
    /// </summary>
    float yMovementMod = -3f;
    float xMovementMod;
    float yDataPadMovementMod = -2f;
    float xDataPadMovementMod;
    bool active = true;
    public bool killHint;

    void Start () {
        rotSelf = GetComponent<RotateSelf>();
        game = GameObject.Find("Game").GetComponent<Game>();
        anim = GetComponent<Animation>();
        // chestOpenAt is indexed by gravity direction in Glide, so it needs an entry for each
        // direction that can occur.
        chestOpenAt = game.camControl.treasureTargets;
    }

    public void Glide () {

        game.character.Freeze();
        game.allowGravityChange = false;
        game.gameMenu.AllowUse(false);
        if (killHint) {
            GameObject.Find("HintLostCrate").GetComponent<Hint>().CloseAndKill();
        }

        int dir = game.currentGravityDirection;
        openChestHere = chestOpenAt[dir];

        // Each case moves crystals 3 units and the pad 2.5 units along world y or x, so the
        // contents pop out the same way relative to gravity. For example, direction 2 moves them
        // toward +x.
        switch (dir) {
            case 0:
                xMovementMod = 0f;
                yMovementMod = 3f;
                xDataPadMovementMod = 0f;
                yDataPadMovementMod = 2.5f;
                break;
            case 1:
                xMovementMod = 0f;
                yMovementMod = -3f;
                xDataPadMovementMod = 0f;
                yDataPadMovementMod = -2.5f;
                break;
            case 2:
                xMovementMod = 3f;
                yMovementMod = 0f;
                xDataPadMovementMod = 2.5f;
                yDataPadMovementMod = 0f;
                break;
            case 3:
                xMovementMod = -3f;
                yMovementMod = 0f;
                xDataPadMovementMod = -2.5f;
                yDataPadMovementMod = 0f;
                break;
        }
        StartCoroutine(ExecuteGlide());
        rotSelf.StartRotation();
    }

    IEnumerator ExecuteGlide () {

        // freeHold stays true unless ShowDataPad is started. In that case that coroutine restores
        // control instead, so the player stays frozen until the pad animation ends.
        bool freeHold = true;

        // FACE PLAYER
        game.character.audioFX.PlaySecondary(5);
        game.character.movement.FacePlayer();
        // The chest waits for the character's turn to finish before it starts moving.
        yield return new WaitForSeconds(game.character.movement.timeToFacePlayer);

        // ROTATION
        Quaternion startRot = transform.rotation;
        Quaternion endRot = openChestHere.rotation;

        // timeToExecute acts as a rate here: 4 per second makes the turn take about a quarter
        // second.
        float timeToExecute = 4f;
        float distance = 0;

        Vector3 scaleStart = new Vector3(0.2f, 0.2f, 0.2f);
        Vector3 scaleEnd = new Vector3(1f, 1f, 1f);

        while (distance <= 1.0f) {
            distance += Time.deltaTime * timeToExecute;
            transform.rotation = Quaternion.Lerp(startRot, endRot, distance);
            yield return null;
        }

        // GLIDE TO OPEN POINT
        timeToExecute = 1f;
        distance = 0;

        Vector3 posStart = transform.position;
        Vector3 posEnd = new Vector3(openChestHere.position.x, openChestHere.position.y, openChestHere.position.z);

        game.character.audioFX.PlaySecondary(6);

        while (distance <= 1.0f) {
            distance += Time.deltaTime * timeToExecute;
            transform.position = Vector3.Lerp(posStart, posEnd, distance);
            yield return null;
        }

        // OPEN CHEST
        anim.Play("OpenLid");

        yield return new WaitForSeconds(1f);

        // POP OUT CRYSTALS

        int i = 0;
        // i picks the crystal type: 0 is yellow, 1 is blue, 2 is red. A type whose amount is zero
        // or less spawns nothing.
        while (i < 3) {
            iterator = 0;
            if (i == 0) {
                objectToInstantiate = yellowCrystal;
                amountOfCrystals = amountOfYellowCrystals;
            }
            if (i == 1) {
                objectToInstantiate = blueCrystal;
                amountOfCrystals = amountOfBlueCrystals;
            }
            if (i == 2) {
                objectToInstantiate = redCrystal;
                amountOfCrystals = amountOfRedCrystals;
            }
            iterator = 0;
            while (iterator < amountOfCrystals) {                
                // Each crystal spawns at the chest's center with the opening spot's rotation. At a
                // rate of 6.5 per second it then flies out in about 0.15 seconds while growing
                // from 0.2 to full scale.
                crystal = Instantiate(objectToInstantiate, transform.position, openChestHere.rotation) as GameObject;

                posStart = crystal.transform.position;
                posEnd = new Vector3(crystal.transform.position.x + xMovementMod, crystal.transform.position.y + yMovementMod, crystal.transform.position.z);

                timeToExecute = 6.5f;
                distance = 0;

                while (distance <= 1.0f) {
                    distance += Time.deltaTime * timeToExecute;
                    crystal.transform.position = Vector3.Lerp(posStart, posEnd, distance);
                    crystal.transform.localScale = Vector3.Lerp(scaleStart, scaleEnd, distance);
                    yield return null;
                }

                // The color credited comes from the spawned object's TinyCrystal.color, not from
                // the prefab slot it was taken from. SendMessage then calls that object's Collect.
                game.AddCrystal(crystal.GetComponent<TinyCrystal>().color);
                game.character.audioFX.PlayPrimary(7);
                crystal.SendMessage("Collect");

                // Each crystal takes about 0.45 seconds including this pause, so 2 yellow, 1 blue
                // and 0 red take about 1.4 seconds.
                yield return new WaitForSeconds(0.3f);

                iterator++;
            }
            i++;
        }

        // The one-second wait runs even when CanCollect returns false, and the lid closes while
        // ShowDataPad runs alongside.
        if (schematicPad != null) {
            
            if (schematicPad.GetComponent<DataPad>().CanCollect()) {
                freeHold = false;
                StartCoroutine(ShowDataPad());
            }
            yield return new WaitForSeconds(1.0f);
        }

        // CLOSE CHEST LID
        anim.Play("CloseLid");

        yield return new WaitForSeconds(0.5f);

        // SCALE CHEST DOWN TO ZERO

        timeToExecute = 2f;
        distance = 0;

        scaleStart = new Vector3(1f, 1f, 1f);
        scaleEnd = new Vector3(0f, 0f, 0f);

        while (distance <= 1.0f) {
            distance += Time.deltaTime * timeToExecute;
            transform.localScale = Vector3.Lerp(scaleStart, scaleEnd, distance);
            yield return null;
        }
        // Only the skinned mesh is hidden and the object stays. Because active is already false,
        // the chest cannot be clicked again.
        GetComponentInChildren<SkinnedMeshRenderer>().enabled = false;

        if (freeHold) {
            game.character.Unfreeze();
            game.allowGravityChange = true;
            game.gameMenu.AllowUse(true);
        }
    }

    IEnumerator ShowDataPad () {

        // POP OUT
        float timeToExecute = 2f;
        float distance = 0;

        Vector3 scaleStart = new Vector3(0.2f, 0.2f, 0.2f);
        Vector3 scaleEnd = new Vector3(1f, 1f, 1f);
        Vector3 posStart = transform.position;
        Vector3 posEnd = new Vector3(openChestHere.position.x, openChestHere.position.y, openChestHere.position.z);

        // The pad starts at the chest's center and flies 2.5 units out over one second while
        // growing from 0.2 to full scale.
        schematicPad.transform.position = transform.position;
        schematicPad.transform.rotation = openChestHere.rotation;
        posStart = schematicPad.transform.position;
        posEnd = new Vector3(schematicPad.transform.position.x + xDataPadMovementMod, schematicPad.transform.position.y + yDataPadMovementMod, schematicPad.transform.position.z);

        timeToExecute = 1f;
        distance = 0;

        while (distance <= 1.0f) {
            distance += Time.deltaTime * timeToExecute;
            schematicPad.transform.position = Vector3.Lerp(posStart, posEnd, distance);
            schematicPad.transform.localScale = Vector3.Lerp(scaleStart, scaleEnd, distance);
            yield return null;
        }
        // Engage runs once the pad has finished growing. After a three-second hold, the pad spins
        // at 1000 and then at 2500, and shrinks to zero over half a second.
        schematicPad.GetComponent<DataPad>().Engage();

        // WAIT 
        yield return new WaitForSeconds (3f);

        // ROTATE SPEED 1
        RotateSelf padRotateSelf = schematicPad.GetComponent<RotateSelf>();
        padRotateSelf.speedOfRotation = 1000f;
        padRotateSelf.isStarted = true;

        yield return new WaitForSeconds (0.5f);

        // ROTATE SPEED 2
        padRotateSelf.speedOfRotation = 2500f;

        // SCALE DOWN
        timeToExecute = 2f;
        distance = 0;

        scaleStart = new Vector3(1f, 1f, 1f);
        scaleEnd = new Vector3(0f, 0f, 0f);

        while (distance <= 1.0f) {
            distance += Time.deltaTime * timeToExecute;
            schematicPad.transform.localScale = Vector3.Lerp(scaleStart, scaleEnd, distance);
            yield return null;
        }

        // Control comes back here about five seconds after the pad appears. ExecuteGlide finishes
        // about two seconds after starting this coroutine, so it would give control back too
        // early.
        game.character.Unfreeze();
        game.allowGravityChange = true;
        game.gameMenu.AllowUse(true);

        yield return new WaitForSeconds(1.5f);
        Destroy(schematicPad);
    }

    void CheckUse () {
        // Clicks count only while the character's allowMovement is set.
        if(game.character.allowMovement) {

            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;

            if (Physics.Raycast (ray, out hit)) {

                GameObject ob = hit.collider.gameObject;

                // Only the first collider the ray hits counts, and it must be on this exact
                // object, so a child collider or an object in front blocks the click.
                if (ob == this.gameObject) {

                    if (allowedDirForPickup > -1) {
                        if (allowedDirForPickup == game.currentGravityDirection) {
                            // active is cleared before Glide, so Update stops checking clicks and
                            // the chest can be opened only once.
                            active = false;
                            Glide();
                        }
                    } else {
                        active = false;
                        Glide();
                    }
                    return;
                }
            }
        }
    }

    void Update () {
        // Clicks are ignored in map mode and while the game is paused.
        if (active && !game.inMapMode && !game.isPaused) {
            if (Input.GetMouseButtonDown(0)) {
                CheckUse();
            }

        }
    }
}
