/*
 * A single inventory entry. It starts hidden below and behind the slot area, and Show and Hide
 * fade its CanvasGroup over about one second. Activate asks its gear, by SendMessage, to check
 * whether it can engage; the gear calls CheckEngageSuccess back. The inventory then closes around
 * this item and later calls Engage.
 */
using UnityEngine;
using System.Collections;

public class InventoryItem : MonoBehaviour {
	private Vector3 endPos;
	public Inventory inventory;
	public Canvas canvas;
	public CanvasGroup group;
	public GameObject gear;
	
	void Start () {
		canvas.enabled = false;
		group.alpha = 0f;
		transform.localPosition = new Vector3(0f, -6.0149f, 40f);
	}
	
	public void Activate(){
		gear.SendMessage("CheckEngage");
	}

	// gear can be engaged
	public void CheckEngageSuccess(){
		inventory.Close(this);
	}

	//	Activates gear's functions
	public void Engage(){
		gear.SendMessage("Engage");
	}
	
	public void Show(Vector3 pos){
		canvas.enabled = true;
		transform.localPosition = pos;
		// A running fade is not stopped, so a Show right after a Hide leaves both fades writing
		// alpha until each ends.
		StartCoroutine(ExecuteFade(group, 0f, 1f));
	}
	
	public void Hide(){
		StartCoroutine(ExecuteFade(group, 1f, 0f));
	}
	
	public string GetName(){
		return this.gameObject.name;
	}
	
	/// <summary>
	/// Rate 1 gives about one second. The canvas is disabled only after a fade-out completes.
	/// </summary>
	private IEnumerator ExecuteFade(CanvasGroup groupToFade, float fromValue, float toValue){
		float timeToFade = 1f;
		float distance = 0f;
		float currentValue = fromValue;
		while(distance <= 1f){
			distance += Time.deltaTime * timeToFade;
			currentValue = Mathf.Lerp(fromValue, toValue, distance);
			groupToFade.alpha = currentValue;
			yield return null;
		}
		// if hiding, we remove the canvas itself
		if(toValue == 0) canvas.enabled = false;
	}
}
