/*
 * While GameController's is_on flag holds, a collider staying in this trigger hides Control_enter
 * and clears ready. A collider leaving shows Control_enter again and sets ready.
 */
using UnityEngine;

public class check_if_can_out : MonoBehaviour {

	public bool ready;

	void Start () {

	}
	void Update () {
		if (GameController.Instance.pos_out != null) {
			
		}
		
	}


	void OnTriggerStay(Collider Other )  {
		
		if (GameController.Instance.is_on == true) {
			
			ready=false;
			
			GameController.Instance.Control_enter.SetActive(false);
			
		}
		
	}	

	void OnTriggerExit(Collider Other )  {
		
		if (GameController.Instance.is_on == true) {
			
			ready=true;
			
			GameController.Instance.Control_enter.SetActive(true);
			
		}
		
	}	
	
}
