using UnityEngine;

//
// Base class for gear such as grabbatons and packs
//
public class Gear : MonoBehaviour 
{
	// Check engage
	public void CheckEngage()
	{
	}

}
