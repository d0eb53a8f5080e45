/*
 * A selectable outfit tile in the outfit room UI. UpdateData resets three padlock icons and marks
 * as many as Data reports parts for outfitIndex, storing that count in amountOfParts. An index
 * below zero instead sets the count to 3 and leaves the icons alone. SelectMe hands this pad to
 * OutfitRoom.SelectPad, and Select and UnSelect play scale animations on imgPad. These animations
 * use unscaled time, so they still run when the time scale is zero.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class OutfitRoomPad : MonoBehaviour {

    public Image imgPad;
    public OutfitRoom outfitRoom;
    public int outfitIndex;
    public Image[] padlocks;
    public Sprite[] padLockState;
    public Sprite imgBlack;
    public Sprite imgOutfit;
    public int amountOfParts;

    public void UpdateData () {
        if (outfitIndex > -1) {
            ResetPadlockState();
            SetPadlockState(Data.GetAmountOfOutfitParts(outfitIndex));
        } else {
            amountOfParts = 3;
        }
    }

    void ResetPadlockState () {
        // padlocks needs at least three entries, and padLockState at least two: index 0 is the
        // reset sprite and index 1 the marked one.
        for (int i = 0; i < 3; i++) {
            padlocks[i].sprite = padLockState[0];
        }
    }

    void SetPadlockState (int amount) {
        amountOfParts = amount;
        // With an amount of 2, padlocks 0 and 1 are marked and padlock 2 keeps the reset sprite.
        // An amount larger than padlocks' length throws.
        for (int i = 0; i < amount; i++) {
            padlocks[i].sprite = padLockState[1];
        }
    }

    public void SelectMe () {
        outfitRoom.SelectPad(this);
    }

    public void UnSelect () {
        StartCoroutine(BounceDown());
    }

    public void Select () {
        StartCoroutine(BounceUp());
    }

    // SCALE EFFECT
    IEnumerator BounceDown () {
        // The shrink starts from whatever scale the image has now. At 5 per second it reaches 0.8
        // in about 0.2 seconds.
        Vector3 scaleStart = imgPad.transform.localScale;

        Vector3 scaleEnd = new Vector3(0.8f, 0.8f, 1f);

        float distance = 0;
        float timeToExecute = 5f;

        while (distance <= 1.0f) {
            distance += Time.unscaledDeltaTime * timeToExecute;
            imgPad.transform.localScale = Vector3.Lerp(scaleStart, scaleEnd, distance);
            yield return null;
        }
    }

    // SCALE EFFECT
    IEnumerator BounceUp () {
        // The bounce runs from the current scale to 1.3, then 0.9, then 1.1, then settles at 1.
        // Each stage takes about 0.1 seconds, about 0.4 seconds in all.
        Vector3 scaleStart = imgPad.transform.localScale;

        Vector3 scaleEnd = new Vector3(1.3f, 1.3f, 1f);

        float distance = 0;
        float timeToExecute = 10f;

        while (distance <= 1.0f) {
            distance += Time.unscaledDeltaTime * timeToExecute;
            imgPad.transform.localScale = Vector3.Lerp(scaleStart, scaleEnd, distance);
            yield return null;
        }

        distance = 0;
        timeToExecute = 10f;
        // Each stage reads the scale the previous stage ended on.
        scaleStart = imgPad.transform.localScale;
        scaleEnd = new Vector3(0.9f, 0.9f, 1f);

        while (distance <= 1.0f) {
            distance += Time.unscaledDeltaTime * timeToExecute;
            imgPad.transform.localScale = Vector3.Lerp(scaleStart, scaleEnd, distance);
            yield return null;
        }

        distance = 0;
        timeToExecute = 10f;
        scaleStart = imgPad.transform.localScale;
        scaleEnd = new Vector3(1.1f, 1.1f, 1f);

        while (distance <= 1.0f) {
            distance += Time.unscaledDeltaTime * timeToExecute;
            imgPad.transform.localScale = Vector3.Lerp(scaleStart, scaleEnd, distance);
            yield return null;
        }

        distance = 0;
        timeToExecute = 10f;
        scaleStart = imgPad.transform.localScale;
        scaleEnd = new Vector3(1f, 1f, 1f);

        while (distance <= 1.0f) {
            distance += Time.unscaledDeltaTime * timeToExecute;
            imgPad.transform.localScale = Vector3.Lerp(scaleStart, scaleEnd, distance);
            yield return null;
        }
    }
}
