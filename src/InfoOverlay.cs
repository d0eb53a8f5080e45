/*
 * Holds inspector references to a Game and a Text; Start and Update contain no code.
 */
using UnityEngine;
using UnityEngine.UI;

public class InfoOverlay : MonoBehaviour
{
	public Game game;
	public Text txtAngle;
	
	void Update()
	{

	}

	void Start()
	{
	}
}
