using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's data, kept across scenes and reached through me: the cars, characters and weapons
/// of the shops, which are owned and chosen, the money and the best score of each level.
/// </summary>
public class GameManager : MonoBehaviour
{
	public static GameManager me { get; private set; }

	[Serializable]
	public class item
	{
		public GameObject iam;
		public GameObject iampresent;
		public bool igot;
		public int atk;
		public int def;
		public int speed;
		public int nitro;
	}
	public List<item> car = new List<item>();
	public List<item> perso = new List<item>();
	public List<item> weapon = new List<item>();
	public int incar;
	public int inperso;
	public int inweapon;
	public int inlevel;
	public int money;
	// Best score of levels 1 to 200; a level opens once the one before it has a score.
	public int[] lvl = new int[201];
	public Font police;
	public bool _isInited;

	void Awake()
	{
		me = this;
		DontDestroyOnLoad(gameObject);
		GameBillingManagerExample.init();
	}

	void Update()
	{
		_isInited = GameBillingManagerExample.isInited;
	}
}
