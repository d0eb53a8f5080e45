/*
 * Grows a mesh quad from zero scale for one of two effects, each started by a public call.
 * MakeItSo grows it to 31 by 31 over about one second and then hides it. Engage grows it to 210 by
 * 540 in about a sixth of a second, then shrinks it back over about 1.25 seconds before hiding it.
 * The renderer stays off from Start until one of these runs.
 */
using UnityEngine;
using System.Collections;

public class LensFlareScaler : MonoBehaviour {
    public void Engage () {
        StartCoroutine(ScaleFlare());
    }

    public void MakeItSo () {
        StartCoroutine(ScaleEngineGlow());
    }

    IEnumerator ScaleEngineGlow () {
        GetComponent<MeshRenderer>().enabled = true;
        float rate = 1f;
        float distance = 0f;
        Vector3 scaleFrom = new Vector3(0f, 0f, 0f);
        Vector3 scaleTo = new Vector3(31f, 31f, 1f);
        // Lerp clamps t to 1, so the frame on which distance first passes 1 still sets exactly
        // scaleTo before the loop exits.
        while (distance <= 1f) {
            distance += Time.deltaTime * rate;
            transform.localScale = Vector3.Lerp(scaleFrom, scaleTo, distance);
            yield return null;
        }
        GetComponent<MeshRenderer>().enabled = false;
    }

    IEnumerator ScaleFlare () {
        GetComponent<MeshRenderer>().enabled = true;
        float rate = 6f;
        float distance = 0f;
        Vector3 scaleFrom = new Vector3(0f, 0f, 0f);
        Vector3 scaleTo = new Vector3(210f, 540f, 1f);
        while (distance <= 1f) {
            distance += Time.deltaTime * rate;
            transform.localScale = Vector3.Lerp(scaleFrom, scaleTo, distance);
            yield return null;
        }

        // A rate of 0.8 makes the shrink back to zero take about 1 / 0.8 = 1.25 seconds.
        rate = 0.8f;
        distance = 0f;
        while (distance <= 1f) {
            distance += Time.deltaTime * rate;
            transform.localScale = Vector3.Lerp(scaleTo, scaleFrom, distance);
            yield return null;
        }
        GetComponent<MeshRenderer>().enabled = false;
    }

    void Start () {
        GetComponent<MeshRenderer>().enabled = false;
    }

    void Update () {}
}
