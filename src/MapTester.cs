/*
 * Each press of the r key opens the next chest in the chests array, in order; after the last chest
 * it does nothing.
 */
using UnityEngine;

public class MapTester : MonoBehaviour {
	public Chest[] chests;
	private int chestLen;
	private int chestAt;
	
	private void Start () {
		this.chestLen = this.chests.Length;
	}
	
	private void OpenChest()
	{
		if(this.chestAt < this.chestLen)
		{
			this.chests[chestAt].Open();
			this.chestAt++;
		}
	}
	
	private void Update () {
		if (Input.GetKeyDown("r")) this.OpenChest ();
	}
}
