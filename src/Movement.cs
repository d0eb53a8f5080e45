using UnityEngine;
using System.Collections;

public delegate void RotationTestDoneEventHandler(bool willTeleport);

public class Movement : MonoBehaviour {

	private Game game;
	public Transform body;
	public Transform checkRayBeforeRot;
	public Transform rayOrigin;
	public int currentRotation;
	private Rigidbody rigBod;
	private Character character;
	private bool isTurning;
	private ConstantForce constforce;
	public bool isDragging;
	public float timeToTurn180 = 0.5f;
	public float timeToRotate45 = 0.3f;
	public float timeToReachJumpEnd = 0.1f;
	public float timeToSwingRope = 0.3f;
	public float timeToFacePlayer = 0.2f;
	public int facingDirection = 1; //0 == left, 1 == right, 2 == player, 3 == back
	Vector3 eulerRight = new Vector3(0, 90, 0); 
	Vector3 eulerLeft = new Vector3(0, 270, 0);
	public event RotationTestDoneEventHandler OnRotationTestDone;
	Quaternion rotBeforeLookingAt;
	float wantedDistanceFromGround = 0.649729f;
	Ray ray = new Ray();
	RaycastHit hit = new RaycastHit();


    public float MaxMovementForce
    {
        get
        {
            return maxMovForce;
        }
    }

    float maxMovForce = 175;
    public float maxVelocity = 10;
    int forceDir = -1;

    void Start()
    {
        game = GameObject.Find("Game").GetComponent<Game>();
        character = this.GetComponentInParent<Character>();
        game.OnGravityChange += new Game.GravityChangedEventHandler(this.GravityChanged);
        constforce = this.GetComponent<ConstantForce>();
        rigBod = this.GetComponent<Rigidbody>();
    }

        public void DoneLookingAt() {
                StartCoroutine(ExecuteDoneLookingAt());
        }

        IEnumerator ExecuteDoneLookingAt() {
                Quaternion startRotation = body.rotation;
                float distance = 0;
                float speed = 5;
                while (distance <= 1) {
                        distance += (speed * Time.deltaTime);
                        body.rotation = Quaternion.Lerp(startRotation, rotBeforeLookingAt, distance);
                        yield return null;
                }
        }

        public void LookAtThis(Vector3 lookAtPos) {
                rotBeforeLookingAt = body.rotation;
                Vector3 relativePos;
                Quaternion rotation = body.rotation;
                switch (game.currentGravityDirection) {
                case 0:
                                relativePos = new Vector3(lookAtPos.x, body.position.y, lookAtPos.z) - body.position;
                                rotation = Quaternion.LookRotation(relativePos, Vector3.up);
                                break;
                case 1:
                                relativePos = new Vector3(lookAtPos.x, body.position.y, lookAtPos.z) - body.position;
                                rotation = Quaternion.LookRotation(relativePos, Vector3.down);
                                break;
                case 2:
                                relativePos = new Vector3(body.position.x, lookAtPos.y, lookAtPos.z) - body.position;
                                rotation = Quaternion.LookRotation(relativePos, Vector3.right);
                                break;
                case 3:
                                relativePos = new Vector3(body.position.x, lookAtPos.y, lookAtPos.z) - body.position;
                                rotation = Quaternion.LookRotation(relativePos, Vector3.left);
                                break;
                }
                StartCoroutine(ExecuteLookAt(rotation));
        }

        IEnumerator ExecuteLookAt(Quaternion targetRotation) {
                Quaternion startRotation = body.rotation;
                float distance = 0;
                float speed = 5;
                while (distance <= 1) {
                        distance += (speed * Time.deltaTime);
                        body.rotation = Quaternion.Lerp(startRotation, targetRotation, distance);
                        yield return null;
                }
        }

    public void CorrectZ()
    {
        this.transform.position = new Vector3(transform.position.x, transform.position.y, 0);
    }
    
	void FixedUpdate() {
            if (rigBod.velocity.x > 0.1f || rigBod.velocity.x < -0.1f || rigBod.velocity.y > 0.1f || rigBod.velocity.y < -0.1f) {
                    if (character.currentAnimation != "Running") {
                            character.SetAnimation("Running", true);
                    }
            } else if (character.allowMovement) {
                    character.SetAnimation("Idle_1", true);
            }
	
	}

    public void StopForce()
    {
	    if (!character.isFlying)
	    {
			if (forceDir != -1) {
				constforce.relativeForce = new Vector3(0,0,0);
				forceDir = -1;
			}
	    }
    }

    public void GoRight()
    {
	if (character.allowUse)
	{
	    if (character.allowMovement)
	    {
	        if (!character.isFalling)
	        {
	            if (!isTurning)
	            {
	        	if (facingDirection == 1)
	        	{
	        		MoveRight();
	        	}
	        	else if (character.isDragging)
	        	{
	        		DragRight();
	        	}
	        	else
	        	{
	        		//moet omdraaien
			    StopForce();
	        		if (facingDirection == 2)
	        		{
	        			//Het is back
	        			StartCoroutine(Execute90DegreeTurn(1));
	        		}
	        		else
	        		{
			    	StartCoroutine(ExecuteDirectionChange(1, timeToTurn180));
	        		}
	        	}
	            }
	        }
	    }
	}
    }
    
    	public void DragRight()
    	{
    		if (character.dragObject.CanMove())
    		{
    			PushRight(100);
    		}
    		else
    		{
    			character.dragObject.DragRight();
    		}
    	}

    	public void DragLeft()
    	{
    		if (character.dragObject.CanMove())
    		{
    			PushLeft(100);
    		}
    		else
    		{
    			character.dragObject.DragLeft();
    		}
    	}

    public void GoLeft()
    {
	if (character.allowUse)
	{
	    if (character.allowMovement)
	    {
	        if (!character.isFalling)
	        {

	            if (!isTurning)
	            {

	        	if (facingDirection == 0)
	        	{
	        		MoveLeft();
	        	}
	        	else if (character.isDragging)
	        	{
	        		DragLeft();
	        	}
	        	else
	        	{
		    		StopForce();
	        		if (facingDirection == 2)
	        		{
	        			//Het is back
	        			StartCoroutine(Execute90DegreeTurn(0));	
	        		}
	        		else
	        		{
			    		SwitchDirection();
	        		}
	        		
	        	}

	            }
	        }
	    }
	}
    }
    
    public void MoveRight()
    {
	    if (!isTurning)
	    {
	    	if (forceDir != 0) {
				constforce.relativeForce = new Vector3(maxMovForce,0,0);
				forceDir = 0;
	    	}
	    }
    }

    public void MoveLeft()
    {
	    if (!isTurning)
	    {
	    	if (forceDir != 1) {
				constforce.relativeForce = new Vector3(-maxMovForce,0,0);
				forceDir = 1;
	    	}
	    }
    }

    public void MoveUp() {
    	if (!isTurning) {
	    	if (forceDir != 2) {
				constforce.relativeForce = new Vector3(0,maxMovForce,0);
				forceDir = 2;
	    	}
    	}
    }

    public void MoveDown() {
    	if (!isTurning) {
	    	if (forceDir != 4) {
				constforce.relativeForce = new Vector3(0,-maxMovForce,0);
				forceDir = 4;
	    	}
	   	}
    }

    public void PushLeft(float pushForce)
    {
		rigBod.AddRelativeForce(new Vector3((pushForce * -1),0,0));
    }

    public void PushRight(float pushForce)
    {
    	forceDir = -1;
		rigBod.AddRelativeForce(new Vector3((pushForce),0,0));
    }
    
    public void FacePlayer() {
    	if (facingDirection != 2)
    	{
        	StartCoroutine(ExecuteFacePlayer());
    	}
    }
    
    public void FaceBack () {
    	if (facingDirection != 3)
    	{
    		StartCoroutine(ExecuteFaceBack());
    	}
    }
    
    public float FaceTarget (Vector3 targetPos)
    {
    	if (facingDirection == 2)
    	{
    		float distanceRight =  Vector3.Distance (character.RightOfHead.position, targetPos);
        	float distanceLeft =  Vector3.Distance (character.LeftOfHead.position, targetPos);
        	if (distanceRight < distanceLeft)
        	{
        		//rechts
        		StartCoroutine(ExecuteDirectionChange(0, timeToFacePlayer));
        	}
        	else
        	{
        		//links
        		StartCoroutine(ExecuteDirectionChange(1, timeToFacePlayer));
        	}
        	return timeToFacePlayer;
    	}
    	else {
    		if (character.IsLookingAt(targetPos) == false)
    		{
    			//draai om
    			SwitchDirection();
    			return timeToTurn180;
    		}
    	}
    	return 0;
    }
    
    IEnumerator Execute90DegreeTurn(int toFaceDirection)
    {
    	isTurning = true;
    	Vector3 startRot = body.localEulerAngles;
    	float rate = 1f/timeToFacePlayer;
		float distance = 0;
		if (toFaceDirection > 0)
		{
			character.SetAnimation("FacePlayer_1", true);
			while (distance <= 1)
			{
				distance += Time.deltaTime * rate;
				body.localEulerAngles = Vector3.Lerp(startRot, eulerRight, distance);
				yield return null;
			}
	    	facingDirection = 1;
		}
		else
		{
			character.SetAnimation("FacePlayer_2", true);
			while (distance <= 1)
			{
				distance += Time.deltaTime * rate;
				body.localEulerAngles = Vector3.Lerp(startRot, eulerLeft, distance);
				yield return null;
			}
	    	facingDirection = 0;	
		}

    	isTurning = false;
    }
    
    IEnumerator ExecuteFaceBack () {
    	isTurning = true;
    	Vector3 startRot = body.localEulerAngles;
    	float rate = 1f/timeToFacePlayer;
		float distance = 0;

		if (facingDirection > 0)
		{
			Vector3 endRot = new Vector3(0, 0, 0);
			while (distance < 1)
			{
				distance += Time.deltaTime * rate;
				body.localEulerAngles = Vector3.Lerp(startRot, endRot, distance);
				yield return null;
			}
	    	facingDirection = 3;
		}
		else
		{
			Vector3 endRot = new Vector3(0, 0, 0);
			while (distance < 1)
			{
				distance += Time.deltaTime * rate;
				body.localEulerAngles = Vector3.Lerp(startRot, endRot, distance);
				yield return null;
			}
	    	facingDirection = 3;	
		}
		character.SetAnimation("Idle_1", true);
		body.localEulerAngles = new Vector3(0,0,0);
    	isTurning = false;

    }
    
    IEnumerator ExecuteFacePlayer () {
    	isTurning = true;
    	Vector3 startRot = body.localEulerAngles;
    	float rate = 1f/timeToFacePlayer;
		float distance = 0;

		if (facingDirection > 0)
		{
			Vector3 endRot = new Vector3(0, 180, 0);
			while (distance < 1)
			{
				distance += Time.deltaTime * rate;
				body.localEulerAngles = Vector3.Lerp(startRot, endRot, distance);
				yield return null;
			}
	    	facingDirection = 2;
		}
		else
		{
			Vector3 endRot = new Vector3(0, 180, 0);
			while (distance < 1)
			{
				distance += Time.deltaTime * rate;
				body.localEulerAngles = Vector3.Lerp(startRot, endRot, distance);
				yield return null;
			}
	    	facingDirection = 2;	
		}
		character.SetAnimation("Idle_1", true);
		body.localEulerAngles = new Vector3(0,180,0);

    	isTurning = false;
    }
    
    public void SetFacePlayer ()
    {
		body.localEulerAngles = new Vector3(0, 180, 0);
    }

    public void SwitchDirection()
    {
    	if (facingDirection > 0)
    	{
    		//rechts
    		StartCoroutine(ExecuteDirectionChange(0, timeToTurn180));
    	}
    	else
    	{
    		//links
    		StartCoroutine(ExecuteDirectionChange(1, timeToTurn180));
    	}
    }
    
    IEnumerator ExecuteDirectionChange(int toThisDirection, float timeToTurn){
        isTurning = true;
        character.isTurning = true;
        Vector3 startRot = body.localEulerAngles;
        float rate = 1.0f/timeToTurn;
	float distance = 0.0f;
	if (toThisDirection == 0)
	{
		while (distance < 1) {
            		distance += Time.deltaTime * rate;
            		body.localEulerAngles = Vector3.Lerp(startRot, eulerLeft, distance);
            		yield return null;
		}
		body.localEulerAngles = eulerLeft;
		facingDirection = 0;
	}
	else
	{
		while (distance < 1) {
            		distance += Time.deltaTime * rate;
            		body.localEulerAngles = Vector3.Lerp(startRot, eulerRight, distance);
            		yield return null;
		}
		body.localEulerAngles = eulerRight;
		facingDirection = 1;
	}
        character.isTurning = false;
        isTurning = false;

    }

        private void GravityChanged(int dir)
        {
	    if (!character.teleportBeltIsOn && !character.ropeIsAttached)
	    {
		if (!character.isFrozen)
		{
		    SetRotation(dir);
		}
		else
		{
		    if (OnRotationTestDone != null)
		    {
			
		    	OnRotationTestDone(false);
		    }
		}
	    }
        }

        public void SetRotation(int dir)
        {
	    if (currentRotation != dir)
	    {
    	    #if UNITY_EDITOR
	    	Debug.Log ("Changing rotation from: "+currentRotation + " to: " +dir);
	    	#endif
        	SetRotation(dir, true);
	    }
        }
    
	public void CorrectDistanceFromGround () {
		//Send a ray straight down
		ray.origin = rayOrigin.position;
		ray.direction = rayOrigin.forward;
		if (Physics.Raycast(ray, out hit, 1.5f))
		{
			//Raycast landed: positive moves away from the ground, negative toward it
			float correctBy = (wantedDistanceFromGround-hit.distance);
			SetDistanceFromGround (correctBy);
		}
	}
	
	public void SetDistanceFromGround (float correctBy) {
		switch (currentRotation)
		{
			case 0:
				this.transform.position = new Vector3(transform.position.x, transform.position.y + correctBy, transform.position.z);
				break;
			case 1:
				this.transform.position = new Vector3(transform.position.x, transform.position.y + (correctBy*-1), transform.position.z);
				break;
			case 2:
				this.transform.position = new Vector3(transform.position.x+correctBy, transform.position.y, transform.position.z);
				break;
			case 3:
				this.transform.position = new Vector3(transform.position.x+(correctBy*-1), transform.position.y, transform.position.z);
				break;
		}
    }

    public void SetRotation(int dir, bool doAnimation)
    {

	Vector3 rot = new Vector3(0,0,0);

		switch (dir)
		{
			case 0:
				//normaal
				if (currentRotation == 3)
				{
					rot = new Vector3(0,0,0);
				}
				else
				{
					rot = new Vector3(0,0,360);
				}
				break;
			case 1:
				//spiegel, omgedraaid, a -> v
				rot = new Vector3(0, 0, 180);
				break;
			case 2:
				//naar links
				if (currentRotation == 1)
				{
					rot = new Vector3(0, 0, 270);
				}
				else {
					rot = new Vector3(0, 0, -90);	
				}
				break;
			case 3:
				//naar rechts
				rot = new Vector3(0, 0, 90);
				break;
			default:
				rot = new Vector3(0,0,0);
				break;
		}
		
		if (doAnimation)
		{
	    	StartCoroutine(ExecuteRotationChange(rot, dir));
		}
		else
		{
			this.transform.eulerAngles = rot;
			currentRotation = dir;
		}
    }

    IEnumerator ExecuteRotationChange(Vector3 endRot, int endDirection)
    {
        bool willTeleport = true;
        checkRayBeforeRot.position = this.transform.position;
        checkRayBeforeRot.rotation = Quaternion.Euler(endRot);

		ray.origin = checkRayBeforeRot.position;
		ray.direction = checkRayBeforeRot.up * -1f;
		
		if (Physics.Raycast(ray, out hit, 15))
		{
			if (hit.collider.CompareTag("Surface"))
			{
				character.ignoreRayCast = true;
				willTeleport = false;
			}
		    
		}
	
		if (OnRotationTestDone != null)
		{
		    OnRotationTestDone(willTeleport);
		}
	Vector3 startRot = this.transform.localEulerAngles;

	float rate = 1.0f/timeToRotate45;
	float distance = 0;
	while (distance <= 1) {
	    distance += Time.deltaTime * rate;
	    this.transform.localEulerAngles = Vector3.Lerp(startRot, endRot, distance);
	    yield return null;
	}

	transform.localEulerAngles = endRot;
	currentRotation = endDirection;
	
		character.ignoreRayCast = false;
    }

}
