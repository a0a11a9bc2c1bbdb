/*
 * Forwards a UI press to Menu.me by method name, the name of doo, so Do.Buy calls Menu.Buy.
 * Without routine it sends a message carrying type as the argument; doo Boost with type 2 calls
 * Boost(2). With routine it starts that name as a coroutine on Menu, passing this object's name
 * parsed as an int. Pointer down sets ready and pointer up clears it.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class bouton : MonoBehaviour, IPointerUpHandler, IPointerDownHandler {

	/// <summary>
	/// /////////Script donstiné a tout les types de boutons menu,game over etc etc
	/// </summary>
	///
	public Do doo;
	
	
	public enum Do {
		
		Golevel,
		Facebook,
		Tweeter,
		Gauche,
		Droite,
		Buy,
		Garvaro,
		GolevelNumber,
		Buy_all,
		Boost
		
	}
	
	
	public bool ready;
	
	public float next_time;
	
	public int type;
	
	public bool routine;




	


	void Start() {



	}

	public void OnPointerUp(PointerEventData eventData) {
		Debug.Log ("OnPointerUp");
		ready=false;
		if (Menu.me != null) {








			
		}else{
			
		}

	}
	public void OnPointerDown(PointerEventData eventData) {
		Debug.Log ("OnPointerDown");
		ready=true;
		if (Menu.me != null) {
			
			if (routine) {
				Menu.me.StartCoroutine(doo.ToString(),(int.Parse (gameObject.name)));
			}else{
				Debug.Log ("Menu.me.gameObject"+Menu.me.gameObject.name);
				// DontRequireReceiver means a name with no matching method on the Menu object does
				// nothing instead of logging an error.
				Menu.me.gameObject.SendMessage(doo.ToString(),type, SendMessageOptions.DontRequireReceiver);
			}
			
		}else{
			
		}

		
	}

	void Update() {
		
		// While the button is held, this branch runs at most once every 0.1 s.
		if ( next_time<=Time.time && ready == true) {
			next_time=Time.time+0.1f;
			
			
			
			if (type==1) {
				
				
				
			}
			
			
			
		}
		else{
			
			
			
			if(type==2) {
				
				
				
				
				
				
				
				
				
				
			}
			
			
			
		}
		
		
		
		
		
		
		
		
		
		
		
		
		
	}
	
}
