/*
 * Places this object at pointA facing pointB and, while isEngaged is set, shows one more chain
 * link renderer for each linkWidth of distance between the points.
 */
using UnityEngine;

public class ChainLinkTest : MonoBehaviour
{
    public Transform pointA;
    public Transform pointB;

    public Renderer[] chainLinks;

	float distance;
	public bool isEngaged;
	float linkWidth = 0.142857f;
	
	void Start()
	{
        transform.position = pointA.position;
        transform.LookAt(pointB);

        distance = Vector3.Distance(pointA.position, pointB.position);
        
        // chainLinks must hold at least 8 entries here, and 16 for Update.
        for(int i = 0; i < 8; i++)
        {
            chainLinks[i].enabled = false;
        }
	}

    void Update()
    {
        if(isEngaged)
        {
            transform.position = pointA.position;
            transform.LookAt(pointB);

            distance = Vector3.Distance(pointA.position, pointB.position);
            
            // Enables one link per link width the distance covers, up to 16.
            int i = 0;
            // For a distance of 0.5 the test passes for i = 0, 1 and 2 and fails at i = 3, so
            // links 0 to 2 are enabled.
            while(i < 16 && distance > (linkWidth * (i+1)))
            {
                chainLinks[i].enabled = true;
                i++;
            }
        }
    }
}
