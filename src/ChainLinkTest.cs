using UnityEngine;

public class ChainLinkTest : MonoBehaviour
{
    public Transform pointA;
    public Transform pointB;

    public Renderer[] chainLinks;

	float distance;
	bool isEngaged;
	/// <summary>
	/// About one seventh of a unit per link.
	/// </summary>
	float linkWidth = 0.142857f;
	
	void Start()
	{
        transform.position = pointA.position;
        transform.LookAt(pointB);

        distance = Vector3.Distance(pointA.position, pointB.position);
        
        // Assumes at least eight links in the array, else this throws.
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
            
            // i is reset each frame, so at most the first link is ever enabled here.
            int i = 0;
            if(i < 16 && distance > (linkWidth * (i+1)))
            {
                chainLinks[i].enabled = true;
                i++;
            }
        }
    }
}
