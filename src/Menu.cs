/*
 * Drives a menu scene whose role is set by its flags. With create_menu it lays out a paged grid of
 * numbered level buttons under Map; with buy_car, buy_perso or buy_weapon it shows one item per
 * page and lets the player buy or boost it. Buttons reach it through the static me reference, set
 * in Awake, by calling its methods by name. Start copies page into GameManager's selected index,
 * builds the preview or the grid, and only then sets ready. Gauche and Droite clear ready while
 * Map slides, so a press during a slide is ignored. Purchases and boosts read and write
 * GameManager's money and item records.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.UI;
// --------------------MENU
/// <summary>
/// /////////////////////Choix des niveaux, des voitures, des persos et des Armes.
/// </summary>
public class Menu : MonoBehaviour {
	
	/// <summary>
	/// Set in Awake to the most recently awakened Menu; bouton and Txt_Help_gui read it, so it
	/// holds a value only once a Menu has awoken.
	/// </summary>
	public static Menu me { get; private set; }
	void Awake() {
		me = this;
	}




	/// <summary>
	/// Gates Gauche and Droite; false until Start finishes its 0.4 s wait, and again during each
	/// 0.5 s slide.
	/// </summary>
	public bool ready;
	
	public float next_time;
	
	public int type;

	/// <summary>
	/// Scene name loaded by Golevel, and the prefix that GolevelNumber joins with level numbers up
	/// to 20.
	/// </summary>
	public string Level;
	
	/// <summary>
	/// Index of the item shown. It is used directly as the index into the car, perso or weapon
	/// arrays and as the price multiplier; Update keeps it between 0 and pagecount through the
	/// arrows.
	/// </summary>
	public int page;

	public int pagecount;
	
	public bool create_menu;

	public bool create_item;
	public bool create_boost;

	public bool boost_perso;
	public bool boost_car;
	public bool boost_weapon;

	public bool buy_perso;
	public bool buy_car;
	public bool buy_weapon;
	
	public GameObject obj_bouton;

	/// <summary>
	/// Spawn point for the preview made by Change_Item; Scale is then written onto the preview's
	/// local scale.
	/// </summary>
	public Transform pose;
	public Vector3 Scale;

	public GameObject bt_droite;
	public GameObject bt_gauche;
	public GameObject bt_buy;
	public GameObject bt_start;
	public GameObject bt_inapp;
	public GameObject Map;

	public AudioSource son_click;
	public AudioSource son_buy;
	public AudioSource son_cant_buy;
	/// <summary>
	/// Unit price: the item on page p costs Cost * p, and each boost step costs Cost flat.
	/// </summary>
	public int Cost=10000;

	public Text txt_loading;

	/// <summary>
	/// The current preview, kept so Change_Item can destroy it before making the next one.
	/// </summary>
	GameObject new_item;


	/// <summary>
	/// Page is copied into the selected index before Change_Item, so the first preview and the
	/// stored selection agree.
	/// </summary>
	IEnumerator Start() {

		if (buy_car) {
			GameManager.me.incar = page;
		}
		if (buy_perso) {
			GameManager.me.inperso = page;
		}
		if (buy_weapon) {
			GameManager.me.inweapon = page;
		}



		if (create_item) {
			Change_Item ();
		}
		
		/////////////////CREATION GRID MENU
		if (create_menu) {
			// Twenty blocks of ten buttons, numbered 1 to 200 in order. Each block sits about 15
			// units right of the previous one, the same distance Gauche and Droite slide Map, so
			// each page shows one block.
			createGridMenu (2, 1.5f, 5, 10, -4, 1, 0);
			createGridMenu (2, 1.5f, 5, 10, 11, 1, 10);
			createGridMenu (2, 1.5f, 5, 10, 26, 1,20);
			createGridMenu (2, 1.5f, 5, 10, 41, 1,30);
			createGridMenu (2, 1.5f, 5, 10, 57, 1,40);
			
			createGridMenu (2, 1.5f, 5, 10, 71, 1,50);
			createGridMenu (2, 1.5f, 5, 10, 86, 1,60);
			createGridMenu (2, 1.5f, 5, 10, 101, 1,70);
			createGridMenu (2, 1.5f, 5, 10, 116, 1,80);
			createGridMenu (2, 1.5f, 5, 10, 131, 1,90);
			
			createGridMenu (2, 1.5f, 5, 10, 146, 1,100);
			createGridMenu (2, 1.5f, 5, 10, 161, 1,110); 
			createGridMenu (2, 1.5f, 5, 10, 176, 1,120);
			createGridMenu (2, 1.5f, 5, 10, 191, 1,130);
			createGridMenu (2, 1.5f, 5, 10, 206, 1,140);
			
			createGridMenu (2, 1.5f, 5, 10, 221, 1,150);
			createGridMenu (2, 1.5f, 5, 10, 236, 1,160);
			createGridMenu (2, 1.5f, 5, 10, 251, 1,170);
			createGridMenu (2, 1.5f, 5, 10, 266, 1,180);
			createGridMenu (2, 1.5f, 5, 10, 281, 1,190);

		}
		// Paging stays blocked until this wait ends.
		yield return new WaitForSeconds (.4f);
		

		ready = true;
	}

	/// <summary>
	/// Takes the prefab and the owned flag for the current page from whichever buy flag is set; if
	/// more than one is set, the last check wins.
	/// </summary>
	public void Change_Item() {

		GameObject prefab=null;
		bool gotten=false;
		if (buy_car) {
			prefab=GameManager.me.car[page].iampresent;
			gotten=GameManager.me.car[page].igot;
		}
		if (buy_perso) {
			prefab=GameManager.me.perso[page].iampresent;
			gotten=GameManager.me.perso[page].igot;
		}
		if (buy_weapon) {
			prefab=GameManager.me.weapon[page].iampresent;
			gotten=GameManager.me.weapon[page].igot;
		}
		
		// Only one preview exists at a time: the old one is destroyed before the new one is made.
		if (new_item != null) {
			Destroy(new_item);
		}
		
		new_item=Instantiate (prefab, pose.position, pose.rotation) as GameObject;
		new_item.transform.localScale=Scale;
		if (buy_perso) {
			new_item.GetComponent<Basic_anim>().enabled=false;
			new_item.AddComponent<HotEnable>();
			new_item.GetComponent<HotEnable>().me=HotEnable.Do.rotation;
		}

		// An owned item offers the start button and an unowned one the buy button.
		bt_start.SetActive (gotten);
		bt_buy.SetActive (!gotten);

	
		
	}
	void Update() {


		// The left arrow hides on page 0 and the right arrow hides once page reaches pagecount.
		if (bt_gauche != null) {
			if (page!= 0) {
				bt_gauche.SetActive(true);
			} else {
				bt_gauche.SetActive(false);
				
			}
		}
		if (bt_droite != null) {
			if (pagecount <= page) {
				bt_droite.SetActive(false);
			} else {
				bt_droite.SetActive(true);
				
			}
		}

		if (create_item) {
		}
		if (create_menu) {

		}

		if (buy_car) {

		}
		
		if (buy_perso) {
		
		}
		
		if (buy_weapon) {
		
		}

		// The in-app button shows only while GameManager reports its _isInited flag.
		if (bt_inapp != null) {
			if (GameManager.me._isInited) {
				bt_inapp.SetActive(true);
			}else{
				bt_inapp.SetActive(false);
				
			}
		}
		
	}
	public void Golevel() {
		if (txt_loading != null) {
			txt_loading.text="Loading";		
		}
		Application.LoadLevel(Level);
	}

	/// <summary>
	/// inlevel is stored before loading, so the next scene can read which level was picked. Levels
	/// up to 20 load their own scene; for example, Level "L" with nu 7 loads "L7". Levels 21 to 50
	/// share LevelA, 51 to 75 LevelB, 76 to 100 LevelC, and anything above 100 loads LevelD.
	/// </summary>
	public void GolevelNumber(int nu) {
		GameManager.me.inlevel = nu;
		if (txt_loading != null) {
			txt_loading.text="Loading";		
		}
		
		Map.SetActive(false);

		Debug.Log ("Go Level   "+nu);
		if (nu <= 20) {
			Application.LoadLevel(Level+""+nu);
		}else if (nu > 20 && nu <= 50) {
				Application.LoadLevel("LevelA");
		} else if (nu > 50 && nu <= 75) {
				Application.LoadLevel("LevelB");
		} else if (nu > 75 && nu <= 100) {
				Application.LoadLevel("LevelC");
		} else if (nu > 100 && nu <= 150) {
				Application.LoadLevel("LevelD");
		} else if (nu > 150) {
				Application.LoadLevel("LevelD");
		}
	}
	



	/// <summary>
	/// Each of these three methods opens a fixed external page.
	/// </summary>
	public void Facebook() {
		Application.OpenURL("https://www.facebook.com/pages/ExampleStudio/000000000000000");
	}
	public void Tweeter() {
		Application.OpenURL("https://twitter.com/ExampleStudio");
	}
	public void Garvaro() {
		Application.OpenURL("https://play.google.com/store/apps/developer?id=Example+Studio");
	}

	/// <summary>
	/// Goes one page back. It updates page and the stored selection, refreshes the preview, then
	/// slides Map 15 units right over 0.5 s. be_ready is scheduled at the same 0.5 s, so ready
	/// stays false for the whole slide.
	/// </summary>
	public void Gauche () {
		if (ready) {
			page--;

			if (buy_car) {
				GameManager.me.incar = page;
			}
			if (buy_perso) {
				GameManager.me.inperso = page;
			}
			if (buy_weapon) {
				GameManager.me.inweapon = page;
			}

			if (create_item) {
				Change_Item();
			}
			
			Invoke("be_ready",.5f);
			ready=false;
			DG.Tweening.DOTween.Init();
			var seq = DOTween.Sequence();
			seq.Append(Map.transform.DOMoveX( Map.transform.position.x+15 ,0.5f));
			seq.Play ();
		}

	}

	/// <summary>
	/// Mirror of Gauche: one page forward, with Map sliding 15 units left.
	/// </summary>
	public void Droite () {
		if (ready) {
			page++;


			if (buy_car) {
				GameManager.me.incar = page;
			}
			if (buy_perso) {
				GameManager.me.inperso = page;
			}
			if (buy_weapon) {
				GameManager.me.inweapon = page;
			}

			if (create_item) {
				Change_Item();
			}
			Invoke("be_ready",.5f);
			ready=false;
			DG.Tweening.DOTween.Init();
			var seq = DOTween.Sequence();
			seq.Append(Map.transform.DOMoveX( Map.transform.position.x-15 ,0.5f));
			seq.Play ();
		}
	}

	public void be_ready(){
		ready = true;
	}

	/// <summary>
	/// Charges Cost * page only if money covers it: with Cost 10000, page 3 costs 30000 and page 0
	/// costs nothing. On success the item is marked owned and the buttons switch from buy to start.
	/// </summary>
	public void Buy() {

		if (Cost * page <= GameManager.me.money) {
			if (buy_car) {
				GameManager.me.car[page].igot = true;
				GameManager.me.money -= Cost * page;
			}
			if (buy_perso) {
				GameManager.me.perso[page].igot = true;
				GameManager.me.money -= Cost * page;
			}
			if (buy_weapon) {
				GameManager.me.weapon[page].igot = true;
				GameManager.me.money -= Cost * page;
			}
			if (son_buy != null) {
				son_buy.Play();			
			}
			bt_start.SetActive(true);
			bt_buy.SetActive(false);
		}else{
			if (son_cant_buy != null) {
				son_cant_buy.Play();
			}
		}
		
	}

	/// <summary>
	/// Hands a fixed product identifier to the billing helper; no ownership flag is changed here.
	/// </summary>
	public void Buy_all() {

		GameBillingManagerExample.purchase ("new.all");

	}
	
	
	
	
	
	/// <summary>
	/// ///////////////Création des menus et des choix
	/// </summary>
	/// <param name="largeurBT">Largeur B.</param>
	/// <param name="hauteurBT">Hauteur B.</param>
	/// <param name="nbCol">Nb col.</param>
	/// <param name="nbBt">Nb bt.</param>
	/// <param name="bx">Bx.</param>
	/// <param name="by">By.</param>
	void createGridMenu (float largeurBT, float hauteurBT, float nbCol, float nbBt, float bx, float by,float page) {
		
		// The float column count becomes an int, so line % ncol and line / ncol below are integer
		// operations.
		int ncol = int.Parse (nbCol.ToString ());
		
		for (int line =0; line <nbBt; line++) {
			
			float x = bx + largeurBT*(line%ncol);
			
			float y =by-hauteurBT * Mathf.RoundToInt (line / ncol);
			
			GameObject newnomber = Instantiate (obj_bouton, new Vector3 (x,y,0),Quaternion.identity) as GameObject;
			
			newnomber.name=(line+1+page).ToString ();
			
			// Parenting to Map makes the buttons move with the paging slide.
			newnomber.transform.SetParent (Map.transform);
			
			newnomber.GetComponent<RectTransform> ().localScale=new Vector3( 1,1, 1);
			
			
		}
	}

	/// <summary>
	/// Raises one stat of the car at GameManager's incar by one, for a flat Cost: nu 0 is atk, 1
	/// def, 2 speed and 3 nitro. A stat already at 10 is neither raised nor charged.
	/// </summary>
	public void Boost(int nu){
		// Money is checked first, so with less than Cost no stat changes, whatever its value.
		if (Cost <= GameManager.me.money) {
			if (buy_car) {
				if (nu == 0) {
					if (GameManager.me.car [GameManager.me.incar].atk!=10) {
						GameManager.me.car [GameManager.me.incar].atk++;	
						GameManager.me.money -= Cost;
					}else if (son_cant_buy != null) {
						son_cant_buy.Play();
					}
				}else if (nu == 1) {
					if (GameManager.me.car [GameManager.me.incar].def !=10) {
						GameManager.me.car [GameManager.me.incar].def++;
						GameManager.me.money -= Cost;
					}else if (son_cant_buy != null) {
						son_cant_buy.Play();
					}
				}else if (nu == 2) {
					if (GameManager.me.car [GameManager.me.incar].speed !=10) {
						GameManager.me.car [GameManager.me.incar].speed++;
						GameManager.me.money -= Cost;
					}else if (son_cant_buy != null) {
						son_cant_buy.Play();
					}
				}else if (nu == 3) {
					if (GameManager.me.car [GameManager.me.incar].nitro !=10) {
						GameManager.me.car [GameManager.me.incar].nitro++;
						GameManager.me.money -= Cost;
					}else if (son_cant_buy != null) {
						son_cant_buy.Play();
					}
				}
				
			}
			
			if (buy_perso) {
				
			}
			
			if (buy_weapon) {
				
			}

			if (son_buy != null) {
				son_buy.Play();			
			}
		}else{
			if (son_cant_buy != null) {
				son_cant_buy.Play();
			}
		}

		
		
	}

	
}
