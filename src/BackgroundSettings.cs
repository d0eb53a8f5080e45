/*
 * Swaps the background mesh's material for one of the assigned backdrops and sets whether and how
 * fast its UV animation scrolls.
 */
using UnityEngine;

public class BackgroundSettings : MonoBehaviour {
	
	public Material[] backdropMaterials;
	private AnimateUV uvAnim;
	private MeshRenderer bgMesh;
	
	/// <summary>
	/// The index must lie within backdropMaterials, and Start must already have run.
	/// </summary>
	public void SetBackdrop(int index, bool animate, Vector2 speed){
		bgMesh.sharedMaterial = backdropMaterials[index];
			uvAnim.started = animate;
			uvAnim.uvAnimationRate = speed;
	}
	
	void Start () {
		bgMesh = this.GetComponentInChildren<MeshRenderer>();
		uvAnim = this.GetComponentInChildren<AnimateUV>();
	}
	
	void Update () {
	
	}
}
