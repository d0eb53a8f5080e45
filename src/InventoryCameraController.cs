/*
 * Rotates this object about z whenever Game raises OnGravityChange, subscribing in Start. It uses
 * the same angle per direction that Gravity assigns: 0, 180, 90 and 270 degrees for directions 0
 * to 3. Other values leave the rotation unchanged.
 */
using UnityEngine;

public class InventoryCameraController : MonoBehaviour {	

	public Game game;
	
    private void Start ()
    {
		this.game.OnGravityChange += new Game.GravityChangedEventHandler(this.GravityChanged);
    }
    
    private void GravityChanged(int dir)
    {
        switch(dir)
        {
            case 0:
                transform.rotation = Quaternion.Euler(new Vector3(0.0f,0.0f,0.0f));
                break;
            case 1:
                transform.rotation = Quaternion.Euler(new Vector3(0.0f,0.0f,180.0f));
                break;
            case 2:
                transform.rotation = Quaternion.Euler(new Vector3(0.0f,0.0f,90.0f));
                break;
            case 3:
                transform.rotation = Quaternion.Euler(new Vector3(0.0f,0.0f,270.0f));
                break;
        }
    }
    
    
    private void Update ()
    {
    	
    }
} 
