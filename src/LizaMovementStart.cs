/*
 * Moves this object around a loop of TrackTarget points without end. Each Glide starts a coroutine
 * that interpolates position and rotation from the current target to the next one, over the next
 * target's timeToGetHere seconds. When the coroutine finishes it calls Glide again. Arriving at
 * target index 19 starts the engine glow, and arriving at 21 starts the flare.
 */
using UnityEngine;
using System.Collections;

public class LizaMovementStart : MonoBehaviour {

    public TrackTarget[] trackTargets;
    public LensFlareScaler trekFlare;
    public LensFlareScaler engineGlow;
    int trackLen;
    int target;
    int start;

    void Start () {
        GetComponent<Animation>().Play("Idle");
        trackLen = trackTargets.Length;
        Glide();
    }

    public void Glide () {
        start = target;
        target += 1;
        // With 1 target the craft glides from it to itself.
        if (target >= trackLen) {
            target = 0;
        }
        // target starts at 0, so with three targets the legs run 0→1, 1→2, 2→0 and so on. An empty
        // array fails here, because target wraps to 0 and index 0 does not exist.
        StartCoroutine(ExecuteGlide(trackTargets[start].transform.position, trackTargets[target].transform.position, trackTargets[start].transform.rotation, trackTargets[target].transform.rotation, trackTargets[target].timeToGetHere));
    }

    IEnumerator ExecuteGlide (Vector3 posStart, Vector3 posEnd, Quaternion rotStart, Quaternion rotEnd, float timeToGlide) {
        
        // timeToExecute is the fraction of the leg covered per second: a timeToGetHere of 0.5
        // gives 2, so the leg takes half a second.
        float timeToExecute = 1f / timeToGlide;
        float distance = 0;

        while (distance <= 1.0f) {
            distance += Time.deltaTime * timeToExecute;
            transform.position = Vector3.Lerp (posStart, posEnd, distance);
            transform.rotation = Quaternion.Lerp (rotStart, rotEnd, distance);
            yield return null;
        }

        // These fire only when the track has at least 20 or 22 targets, and they fire on each lap.
        if (target == 19) {
            engineGlow.MakeItSo();
        }

        if (target == 21) {
            trekFlare.Engage();
        }
       
        Glide();
    }

    void Update () {}
}
