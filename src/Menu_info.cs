/*
 * Sets up one level button from its GameObject name, parsed as the level number. A non-zero lvl
 * entry for that number shows obj and the score, and the level unlocks when the previous level's
 * entry is non-zero.
 */
using UnityEngine;
using UnityEngine.UI;

public class Menu_info : MonoBehaviour {


	public GameObject obj;
	public GameObject cadena;

	public Text txt_score;
	public Text txt_level;

	public bouton bouto;

	// Use this for initialization
	void Start () {
	
		
		
		if (GameManager.me.lvl [int.Parse (gameObject.name)]!=0) {
			obj.SetActive(true);
			txt_score.text=GameManager.me.lvl [int.Parse (gameObject.name)].ToString();
		}else{
			obj.SetActive(false);
			txt_score.text=string.Empty;
		}


		// Level 1 is always open; button "5", for example, opens only when lvl[4] is non-zero, and
		// otherwise shows the lock with a blank label.
		if (int.Parse (gameObject.name)!=1) {
			if (GameManager.me.lvl [int.Parse (gameObject.name)-1]!=0) {
				bouto.enabled=true;
				cadena.SetActive(false);
				txt_level.text=name;
			}else{
				bouto.enabled=false;
				cadena.SetActive(true);
				txt_level.text=string.Empty;
			}

			
		}else{
			bouto.enabled=true;
			cadena.SetActive(false);
			txt_level.text=name;
		}



	}

	void Update() {




	}

}
