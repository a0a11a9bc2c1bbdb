using UnityEngine;

public class check_if_can_out : MonoBehaviour {

	public bool ready;

	void Start () {

	}
	void Update () {
		if (easy.me.pos_out != null) {
			
		}
		
	}


	void OnTriggerStay(Collider Other )  {
		
		if (easy.me.is_on == true) {
			
			ready=false;
			
			easy.me.Control_enter.SetActive(false);
			
		}
		
	}	

	void OnTriggerExit(Collider Other )  {
		
		if (easy.me.is_on == true) {
			
			ready=true;
			
			easy.me.Control_enter.SetActive(true);
			
		}
		
	}	
	
}
