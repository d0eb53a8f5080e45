/*
 * Reveals its crystals one by one in array order; crystalIndex counts how many have been shown.
 */
using UnityEngine;

public class PortalCrystalHolder : MonoBehaviour {
    int crystalIndex;
    public PortalCrystal[] portalCrystals;

    public bool IsNextLast () {
        // True when exactly one crystal is left: with three crystals, after two AddCrystal calls.
        if (crystalIndex + 1 == portalCrystals.Length) {
            return true;
        }
        return false;
    }

    public void AddCrystal () {
        portalCrystals[crystalIndex].Show();
        crystalIndex++;
    }

	void Start () {}
	
	// Update is called once per frame
	void Update () {}
}
