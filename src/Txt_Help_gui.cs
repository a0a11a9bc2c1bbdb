/*
 * Rewrites a Text every frame according to doo: the player's money, the price of the current Menu
 * page's item, a fixed string or the game score. The best_score, life and nothing modes leave the
 * text as it was. Start replaces txt with the Text on the same object and applies GameManager's
 * font when one is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class Txt_Help_gui : MonoBehaviour {



	public Do doo;
	public enum Do {
		basic,
		Money,
		best_score,
		cost_car,
		cost_perso,
		cost_weapon,
		score,
		life,
		nothing
	}
	public Text txt;
	public string str;
	
	void Start () {
		txt=GetComponent<Text>();
		if (GameManager.me.police != null) {
			txt.font = GameManager.me.police;
		}
	}

	void Update() {

	if (doo == Do.Money) {
			txt.text=str+""+GameManager.me.money.ToString();
		
		}else if (doo == Do.cost_car) {
			// Uses the same Cost * page formula as Menu.Buy and shows nothing once the item is
			// owned; for example, page 2 with Cost 10000 shows str followed by 20000.
			if (GameManager.me.car[Menu.me.page].igot==false) {
				txt.text=str+""+Menu.me.Cost * Menu.me.page;
			}else{
				txt.text=string.Empty;
			}
		}else if (doo == Do.cost_perso) {
			if (GameManager.me.perso[Menu.me.page].igot==false) {
				txt.text=str+""+Menu.me.Cost * Menu.me.page;
			}else{
				txt.text=string.Empty;
			}
		}else if (doo == Do.cost_weapon) {
				if (GameManager.me.weapon[Menu.me.page].igot==false) {
					txt.text=str+""+Menu.me.Cost * Menu.me.page;
				}else{
					txt.text=string.Empty;
				}
			}else if (doo == Do.basic) {
			txt.text=str;


		
		}else if (doo == Do.score) {
			txt.text=GameController.Instance.score.ToString();
		}else if (doo == Do.life) {
		}else if (doo == Do.nothing) {
			
		}else {
			
		}
	}

}
