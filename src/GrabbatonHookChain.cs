using UnityEngine;

//
// Makes a chain between two points
//
public class GrabbatonHookChain : MonoBehaviour 
{
	public Transform 		pointA;
	public Transform 		pointB;
	public Renderer[] 		chainLinks;
	private float 			distance;
	private bool 			isEngaged = false;
	/// <summary>
	/// The loops index chainLinks up to 22, so the array must hold at least that many.
	/// </summary>
	private int 			amountOfLinks = 22;
	private int 			iterations = 0;
	private float			linkWidth = 3.5f/12.25f;

	public void Engage()
	{
		iterations = 0;
		isEngaged = true;
	}

	// Engage/disengage chain
	public void Disengage()
	{
		isEngaged = false;
		for(int i = 0; i < amountOfLinks; i++)
			chainLinks[i].enabled = false;

		transform.position = new Vector3(0f,0f,0f);
	}

	// Intitialise links etc
	private void Start ()
	{
		Disengage();
	}

	// Update is called once per frame
	private void Update ()
	{
		if(isEngaged)
		{
			transform.position = pointA.position;
			transform.LookAt(pointB);

			distance = Vector3.Distance(pointA.position, pointB.position);


			// Find out many links we need to display. I need to reduce the number of chains so I have more
			// chain (each I must add to the prefab) And if I have more chain it stays in tension at further distances
			// - This approach updates distance and works only with two points... a difference approach would be
			// to use a running value increased by link length and point A position... 
			while(iterations < amountOfLinks)
			{
				// A link shows only if the full gap reaches past its far end: at distance 1.0,
				// links 0 to 2 (ends 0.29, 0.57, 0.86) show and the rest hide.
				if(distance > (linkWidth * (iterations+1)))
				{
					chainLinks[iterations].enabled = true;
					iterations++;
				}
				else
				{
					chainLinks[iterations].enabled = false;
					iterations++;
				}
			}
			// Reset each frame so every link is rechecked against the new distance next Update.
			iterations = 0;
		}
	}
}
