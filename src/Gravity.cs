/*
 * Turns a tilt angle into one of four gravity directions and applies it as a Physics.gravity
 * vector of magnitude 40. Each frame, Update reads the angle from the accelerometer or the arrow
 * keys, and CheckAngle maps it to a 90-degree sector. SetGravity then schedules the change after
 * 0.5 seconds, cancelling any change still pending. When the delay ends, ExecuteGravityChange sets
 * the vector and reports to Game.SetGravityState, which clears Game.inGravityFlux. Requests are
 * ignored unless both allowUse and Game.allowGravityChange are true.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


/**********************************
	Gravity class. Controls the main gravity orientation of the game.
***********************************/
public class Gravity : MonoBehaviour {
	public Game game;
	public CameraController cam;
	public float DeviceAngle{ get { return Mathf.Round(this.xAngle); } }

	/// <summary>
	/// Direction currently applied to physics. nextDirection holds the most recently requested one,
	/// which may still be waiting out the delay.
	/// </summary>
	private int gravityDirection;
	public int currentGravityDirection;
	private int nextDirection;
	/// <summary>
	/// Tilt in degrees from 0 to 360; the starting value of 360 falls in the sector for direction
	/// 0.
	/// </summary>
	private float xAngle = 360.0f;
	public bool allowUse = true;

	/*
		0 - Normal
		1 - Upside down
		2 - Counter Clockwise
		3 - Clockwise 
	*/

	//Rotate Gravity
	private void RotateGravityUp () {
		// Steps from the pending direction along 0, 2, 1, 3 and back to 0, so repeated calls
		// within the delay chain from the latest target rather than the applied one.
		if(allowUse && this.game.allowGravityChange)
		{	
			switch (this.nextDirection) {
				case 0:
					this.SetGravity (2);
					break;
				case 1:
					this.SetGravity (3);
					break;
				case 2:
					this.SetGravity (1);
					break;
				case 3:
					this.SetGravity (0);
					break;
			}
		}
	}
	
	
	private void RotateGravityDown () {
		// Steps the opposite way to RotateGravityUp: 0, 3, 1, 2 and back to 0.
		if(allowUse && this.game.allowGravityChange)
		{
			switch (this.nextDirection) {
				case 0:
					this.SetGravity (3);
					break;
				case 1:
					this.SetGravity (2);
					break;
				case 2:
					this.SetGravity (0);
					break;
				case 3:
					this.SetGravity (1);
					break;
			}
		}
	}
	
	/// <summary>
	/// Pairs 0 with 1 and 2 with 3; any other stored value gives 0.
	/// </summary>
	public int GetOppositeGravityDir()
	{
		int retVal = 0;

		switch (gravityDirection) {
				case 0:
					retVal = 1;
					break;
				case 1:
					retVal = 0;
					break;
				case 2:
					retVal = 3;
					break;
				case 3:
					retVal = 2;
					break;
		}
		
		return retVal;
	}
	
	/// <summary>
	/// StopAllCoroutines drops any pending WaitForDirectionChange, so only the latest request
	/// within 0.5 seconds takes effect. OnBeforeGravityChange still fires for each request,
	/// including those that are later replaced.
	/// </summary>
	public void SetGravity(int whichWay)
	{		
		if(allowUse && this.game.allowGravityChange)
		{
			this.game.inGravityFlux = true;
			if (OnBeforeGravityChange != null) OnBeforeGravityChange();   
			this.StopAllCoroutines();
			this.StartCoroutine(WaitForDirectionChange(whichWay));
		}
	}

	private IEnumerator WaitForDirectionChange(int whichWay)
	{		
		this.game.inGravityFlux = true;
		this.nextDirection = whichWay;
		yield return new WaitForSeconds(0.5f);
		this.ExecuteGravityChange(whichWay);
		yield return null;
	}
	


	public delegate void BeforeGravityChangeEventHandler();
    public event BeforeGravityChangeEventHandler OnBeforeGravityChange;
	
	/// <summary>
	/// Applies gravity at once, with no delay. When the accelerometer is off, it also aligns xAngle
	/// with the direction so the next CheckAngle does not pull gravity back. CheckAngle(true) then
	/// requests the sector's direction again through the delayed path.
	/// </summary>
	public void SetGravityInitial(int whichWay)
	{
		switch (whichWay) {
				case 0:
					Physics.gravity = new Vector3 (0.0f, -40.0f, 0.0f);
					if (!this.game.UseAccelerometer) this.xAngle = 0.0f;
					break;
				case 1:
					Physics.gravity = new Vector3 (0.0f, 40.0f, 0.0f);
					if (!this.game.UseAccelerometer) this.xAngle = 180.0f;
					break;
				case 2:
					Physics.gravity = new Vector3 (-40.0f, 0.0f, 0.0f);
					if (!this.game.UseAccelerometer) this.xAngle = 90.0f;
					break;
				case 3:
					Physics.gravity = new Vector3 (40.0f, 0.0f, 0.0f);
					if (!this.game.UseAccelerometer) this.xAngle = 270.0f;
					break;
		}	
		this.gravityDirection = whichWay;		
		this.game.SetGravityState(this.gravityDirection);		
		this.CheckAngle(true);
    }
    
	private void ExecuteGravityChange(int whichWay)
	{
		switch (whichWay) {
				case 0:
					Physics.gravity = new Vector3 (0.0f, -40.0f, 0.0f);
					break;
				case 1:
					Physics.gravity = new Vector3 (0.0f, 40.0f, 0.0f);
					break;
				case 2:
					Physics.gravity = new Vector3 (-40.0f, 0.0f, 0.0f);
					break;
				case 3:
					Physics.gravity = new Vector3 (40.0f, 0.0f, 0.0f);
					break;
		}
		this.gravityDirection = whichWay;
		this.game.SetGravityState(this.gravityDirection);
	}

	/// <summary>
	/// Example: 270 becomes 450, then wraps to 90. 180 becomes 360, which is not above 360 and
	/// stays.
	/// </summary>
	private void Turn180()
	{
		this.xAngle = this.xAngle + 180.0f;
		if(this.xAngle > 360.0f) this.xAngle = this.xAngle - 360.0f;
		this.CheckAngle();
	}

	/// <summary>
	/// The arrow keys set the angle, but with the accelerometer on, that value is overwritten later
	/// in the same frame.
	/// </summary>
	private void Update () {
		if (Input.GetKeyDown("up"))
			this.xAngle = 180.0f;
		if (Input.GetKeyDown("down"))
			this.xAngle = 0.0f;
		if (Input.GetKeyDown("left"))
			this.xAngle = 90.0f;
		if (Input.GetKeyDown("right"))
			this.xAngle = 270.0f;				
							
		if(this.game.UseAccelerometer)
		{
			// Atan2 gives -180 to 180 degrees, and adding 180 shifts that to 0 to 360. Held
			// upright, acceleration is about (0, -1), giving 180 + 180 = 360 and so direction 0;
			// upside down, (0, 1) gives 180 and direction 1.
			this.xAngle = Mathf.Atan2(Input.acceleration.x, Input.acceleration.y) * Mathf.Rad2Deg + 180.0f;
			this.CheckAngle();
		}
		else
		{ 
			this.CheckAngle();
		}
	}
	
	private void CheckAngle()
	{
		CheckAngle(false);
	}
	
	/// <summary>
	/// Sectors: below 45 or above 315 is 0, 225 to 315 is 3, 135 to 225 is 1, and 45 to 135 is 2.
	/// Exact boundaries such as 45.0 match no sector and change nothing. Since &amp;&amp; binds
	/// before ||, a change is requested only when neither the applied nor the pending direction is
	/// already that sector, or when the override is set; this keeps the 0.5 second timer from
	/// restarting every frame.
	/// </summary>
	public void CheckAngle(bool overrideCurrentGravity)
	{
			if ((this.xAngle < 45.0f || this.xAngle > 315.0f)) 
			{
				if(this.gravityDirection != 0 && this.nextDirection != 0 || overrideCurrentGravity) this.SetGravity (0);
				this.currentGravityDirection = 0;
				this.game.deviceGravityDir = 0;
			}
			
			if (( (this.xAngle < 315.0f) && (this.xAngle > 225.0f) ))
			{
				if(this.gravityDirection != 3 && this.nextDirection != 3 || overrideCurrentGravity) this.SetGravity (3);
				this.currentGravityDirection = 3;
				this.game.deviceGravityDir = 3;
			}
			
			if (( (this.xAngle < 225.0f) && (this.xAngle > 135.0f)))
			{
				if(this.gravityDirection != 1 && this.nextDirection != 1 || overrideCurrentGravity) this.SetGravity (1);
				this.currentGravityDirection = 1;
				this.game.deviceGravityDir = 1;
			}
			
			if (( (this.xAngle < 135.0f) && (this.xAngle > 45.0f) ))
			{
				if(this.gravityDirection != 2 && this.nextDirection != 2 || overrideCurrentGravity) this.SetGravity (2);
				this.currentGravityDirection = 2;
				this.game.deviceGravityDir = 2;
			}
	}
}
