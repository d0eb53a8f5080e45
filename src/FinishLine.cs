/*
 * Forwards a Player-tagged trigger entry as Engage to this object and its parents.
 */
using UnityEngine;

public class FinishLine : MonoBehaviour {

  void OnTriggerEnter(Collider other){
    if(other.CompareTag("Player")){
      SendMessageUpwards("Engage");
    }
  }
}
