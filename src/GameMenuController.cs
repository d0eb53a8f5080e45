/*
 * Declares a component whose Start and Update methods contain no code.
 */
using UnityEngine;

public class GameMenuController : MonoBehaviour
{
	void Start()
	{
	}
	
	void Update()
	{
	}
}
