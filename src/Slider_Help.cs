/*
 * Each frame copies one stat of the car selected by GameManager's incar into slide, with doo
 * choosing atk, def, speed or nitro. The bar therefore follows paging and boosts at once.
 */
using UnityEngine;
using UnityEngine.UI;

public class Slider_Help : MonoBehaviour {
	public Do doo;

	public enum Do {
		car_atk,
		car_def,
		car_speed,
		car_nitro
		
	}
	public Slider slide;
	public string str;

	
	void Start () {

	}

	void Update() {

		if (doo == Do.car_atk) {
			slide.value=GameManager.me.car[GameManager.me.incar].atk;
		}else if (doo == Do.car_def) {
			slide.value=GameManager.me.car[GameManager.me.incar].def;
		}else if (doo == Do.car_speed) {
			slide.value=GameManager.me.car[GameManager.me.incar].speed;
		}else if (doo == Do.car_nitro) {
			slide.value=GameManager.me.car[GameManager.me.incar].nitro;
		}else {
			
		}



	}

}
