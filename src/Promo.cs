/*
 * Shows a promotional picture that opens a store page when pressed. Start sets a bundled default
 * picture and fetches a remote config for GameID. A reply that splits on "###" into at least five
 * parts supplies the link, picture address, ad network and mode, and a second request then loads
 * the picture. If the fetch fails, the inspector defaults are used and the default picture stays.
 */
using UnityEngine;


using System.Collections;
using System.Collections.Generic;
using System.Timers;
using System;

using UnityEngine.EventSystems;
using UnityEngine.UI;


public class Promo : MonoBehaviour, IPointerDownHandler 
{

	public GameObject AutoPromoPrefab;
	
	public int GameID = 65;
	string ServerPath = "http://promo.example/adz/_call.php?game=";
	public string AutoPromoMarketUrl = "https://play.google.com/store/apps/details?id=com.example.actionmovie";
	public string AutoPromoPicture;
	public string CurrentAdNetwork = "ad";
	public float Delay;
	public string ModeAgressif;
	public bool hasNetwork = true;
	
	public string defaultAdNetwork;
	public string defaultMarketUrl;
	Texture defaultTexture;
	
	WWW loadedtexture;
	
	MeshRenderer BtMoreMeshRender;
	bool hasClicked = false;

	// Use this for initialization
	void Start () {
		StartCoroutine("GetDistantConfig");
		gameObject.GetComponent<RawImage> ().texture = Resources.Load ("DefaultPromoPic") as Texture;

	}
	
	IEnumerator GetDistantConfig() {
		
		WWW www = new WWW( ServerPath + GameID);
		yield return www;
		// check for errors, and for a reply too short to hold the five parts read below
		if (www.error == null && www.text.Split(new[] { "###" }, StringSplitOptions.None).Length > 4) {
			
			
			
			string[] SplitString = new string[1];
			SplitString[0] = "###";
			
			string[] parts = www.text.Split(SplitString,StringSplitOptions.None);
			// parts[0] is not read; parts[1] to parts[4] fill the link, picture address, ad
			// network and mode.
			AutoPromoMarketUrl = parts[1];
			AutoPromoPicture = parts[2];
			CurrentAdNetwork = parts[3];
			ModeAgressif = parts[4];
			//Ignore parts[5], cela correspond à la catégorie de l'Appli - je m'en passe
			
			StartCoroutine(loadDistantPromoPic());
			
		} else {
			
			print ("WWW Error: "+ www.error);  
			// hasNetwork records the failed fetch, and loadDistantPromoPic checks it too.
			hasNetwork = false;
			
			AutoPromoMarketUrl = defaultMarketUrl;
			CurrentAdNetwork = defaultAdNetwork;
			ModeAgressif ="0";
			
		}   
	}	
	IEnumerator loadDistantPromoPic() {
		
		loadedtexture = new WWW ("http://" + AutoPromoPicture);
		Debug.Log("Loading assigné" + AutoPromoPicture);  
		
		
		yield return loadedtexture;
		Debug.Log("texture Chargée" ); 
		
		// If the picture request fails, the bundled default picture is set again.
		if(hasNetwork && loadedtexture.error == null) {
			
			gameObject.GetComponent<RawImage> ().texture = loadedtexture.texture;
			
			print("Network Loading External promo pic");
		}else{
			
			
			gameObject.GetComponent<RawImage> ().texture = Resources.Load ("DefaultPromoPic") as Texture;
			
			print("No Network assignin default promo pic");
		}
	}
	
	// Update is called once per frame
	void Update () {

	}
	/// <summary>
	/// Pressing opens whichever link is current: the fetched one, the inspector default, or the
	/// initial value while the fetch is still running.
	/// </summary>
	public void OnPointerDown(PointerEventData eventData)
	{

		Application.OpenURL(AutoPromoMarketUrl);

	}
	

	
	
}	
//End code
