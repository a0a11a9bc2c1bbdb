/*
 * Runs one timed round as a scene-wide singleton. After a short delay it finds spawn points,
 * spawns the selected car or character, and schedules bots; it then sets ready and ends the round
 * sixty seconds later. Each frame it polls every pad from index 1 upward into the inpot entries,
 * spawning a character for a pad that presses Start, and copies the two tracked Basic_anim life
 * values onto the sliders. Bonuses, pickups and bot deaths add random amounts to score, and objend
 * is moved among the bonus objects as the next target.
 */
using System;
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using Random = UnityEngine.Random;

public class GameController : MonoBehaviour
{
	public float Slope;
	/// <summary>
	/// Set in Awake; other scripts reach ControlledObject, objend and explosion through it, so it
	/// is only usable once Awake has run.
	/// </summary>
	public static GameController Instance { get; private set; }
	/// <summary>
	/// One entry per pad, indexed by pad number; Update reads from index 1, so entry 0 is never
	/// filled by read_input.
	/// </summary>
	public List<control> inpot;
	/// <summary>
	/// Turns true 2.65 s after Start begins (0.15 s plus 2.5 s), once the first spawns are done or
	/// scheduled.
	/// </summary>
	public bool ready;

	public bool check;
	public bool create_car;
	public bool create_player;
	public GameObject car;
	public GameObject player;
	public GameObject[] start_pos;
	public ETCButton bt_boost;
	public Sprite []sprite;
	public int bonus_type;
	public GameObject[] obj_bonus;
	public AudioSource son_take_bonus;
	public AudioSource son_push_bonus;
	public bool boost;
	public int score;
	public Text txt_score;
	public GameObject menu_player;
	public GameObject menu_end;
	/// <summary>
	/// Set by finish so the end screen is created only once per round.
	/// </summary>
	public bool active_end;
	public GameObject pos_out;
	[Serializable]
	public class control
	{
		public bool ButtonA;
		public bool ButtonB;
		public bool ButtonX;
		public bool ButtonY;
		public bool LeftBumper;
		public bool RightBumper;
		public bool start;
		public bool back;
		public bool RightStickPress;
		public bool LeftStickPress;
		public float trigger_R;
		public float trigger_L;
		public float LeftStickX;
		public float LeftStickY;
		public float RightStickX;
		public float RightStickY;
		public float DPadX;
		public float DPadY;
		public int type;
		public string bt_down;
		public GameObject cam;
		public GameObject menu;
		public Slider slid_life;
		public Slider slid_power;
		public Text txtpower;
		public Text txtscore;
		public int power;
		public Image icon;
		public Color color;
		public Gradient grad;
		public int score;
		public bool play;
	}
	/// <summary>
	/// True while the car is driven; ChangeCam flips it and picks which camera and control set are
	/// active.
	/// </summary>
	public bool is_on;
	public GameObject cam_car;
	public GameObject cam_player;
	public GameObject Control_car;
	public GameObject Control_enter;
	public GameObject Control_player;
	public GameObject ControlledObject;
	public GameObject Grenade;
	public GameObject explosion;
	public GameObject []bonus;
	public GameObject objend;
	public GameObject []targetspawn;
	public GameObject cam;
	public int bot_nombre;
	public GameObject []bot;
	public Slider slid1,slid2;
	public Basic_anim ani1,ani2;
	/// <summary>
	/// Selects the spawn mode: random bot prefabs with 1 life and an AutoCam that follows the
	/// player, or character prefabs with 4 life.
	/// </summary>
	public bool rand;
	private void Awake()
	{
		Instance = this;
		Application.targetFrameRate = 40;
	}

	IEnumerator Start()
	{
		yield return new WaitForSeconds(0.15f);
		start_pos = GameObject.FindGameObjectsWithTag("Respawn");
		targetspawn = GameObject.FindGameObjectsWithTag("Respawn");
		if (create_car) Create_car();
		if (create_player) Create_Perso(1);
		// Invoke with delay i staggers the bots: with bot_nombre 3 they spawn at 0, 1 and 2
		// seconds.
		for (int i = 0; i < bot_nombre; i++) Invoke("create_bot",i);
		yield return new WaitForSeconds(2.5f);
		ready = true;
        // The round timer: the round ends 60 s after ready is set.
        yield return new WaitForSeconds(60);
        finish();
	}

	public void txt_here(Vector3 pos)
	{

	}
	public void finish()
    {
        // A round ends once: crash may have ended it before the timer runs out.
        if (active_end) return;
        active_end = true;
        menu_player.SetActive(false);
        // Loads the end screen by name from a Resources folder at run time instead of through a
        // serialized reference.
        Instantiate(Resources.Load("Canvas_end"));
    }

	public void Create_car()
	{
		// Always uses index 0 of the Respawn lookup, so start_pos needs at least one entry.
		var spawnpos = start_pos[0];
		// The car prefab is chosen by GameManager's incar index.
		GameObject obi = (GameObject)Instantiate(GameManager.me.car[GameManager.me.incar].iam, spawnpos.transform.position, spawnpos.transform.rotation);
		car = obi;
		ControlledObject = obi;
		obi.name = "Car";
		// Puts the target marker on a random bonus object, which flechelook then points toward.
		objend.transform.position = bonus[UnityEngine.Random.Range(0, bonus.Length)].transform.position;
	}
	public void Create_Perso(int iam_int)
	{
		var spawnpos = start_pos[0];
		GameObject obi = (GameObject)Instantiate(GameManager.me.perso[GameManager.me.inperso].iam, spawnpos.transform.position, spawnpos.transform.rotation);
		obi.GetComponent<Basic_anim>().iam = iam_int;
		// Every player character starts at 12 life, matching slid1's range so the bar reads full.
		obi.GetComponent<Basic_anim>().life = 12;
		slid1.maxValue = 12;
		slid1.value = 12;
		// Update copies ani1.life into slid1, so the bar tracks the most recently spawned player
		// character.
		ani1 = obi.GetComponent<Basic_anim>();
		car = obi;
		ControlledObject = obi;
		obi.name = "Perso";
		// Marks this pad as playing, so pressing Start in read_input does not spawn a second
		// character. Start passes 1, so inpot needs at least two entries.
		inpot[iam_int].play = true;
		if(rand)
        {
			// In rand mode the AutoCam follows the new character and its Rigidbody.
			cam.GetComponent<UnityStandardAssets.Cameras.AutoCam>().m_Target = ControlledObject.transform;
			cam.GetComponent<UnityStandardAssets.Cameras.AutoCam>().targetRigidbody = ControlledObject.GetComponent<Rigidbody>();
		}
	}
	public void create_bot()
	{
		// Bots spawn at Finish-tagged points, replacing the Respawn list that Start stored in
		// targetspawn.
		targetspawn = GameObject.FindGameObjectsWithTag("Finish");
		GameObject obot;
		if (rand) obot = bot[Random.Range(0, bot.Length)];
        else obot = GameManager.me.perso[Random.Range(0, GameManager.me.perso.Count)].iam;
		Transform spawnpos = targetspawn[UnityEngine.Random.Range(0, targetspawn.Length)].transform;
		GameObject obi = (GameObject)Instantiate(obot, spawnpos.position, spawnpos.rotation);
		// A prefab without Basic_anim still spawns, but it gets no bot setup and does not change
		// slid2.
		if (obi.GetComponent<Basic_anim>() != null)
		{
            obi.GetComponent<Basic_anim>().bot = true;
            obi.GetComponent<Basic_anim>().iam = 0;
            if (rand)
            {
                obi.GetComponent<Basic_anim>().life = 1;
                slid2.maxValue = 1;
                slid2.value = 1;
            }
            else
            {
                obi.GetComponent<Basic_anim>().life = 4;
                slid2.maxValue = 4;
                slid2.value = 4;
            }
            // Only the newest bot is tracked; earlier bots stay in play, but slid2 shows the
            // newest one's life.
            ani2 = obi.GetComponent<Basic_anim>();
		}
	}
	
	public void addscore()
	{
		// Integer Random.Range excludes the upper bound, so this adds 77 to 110.
		score += UnityEngine.Random.Range(77, 111);
		// Moves the target to a random bonus, which may be the same one.
		objend.transform.position = bonus[UnityEngine.Random.Range(0, bonus.Length)].transform.position;
	}


	public void hitcar(int sp)
	{
		Debug.Log("Car Hit");
	}
	public void crash()
	{
        finish();
	}

	void Update()
	{
		// Pad 0 is skipped: with three inpot entries, pads 1 and 2 are polled.
		for (int i = 1; i < inpot.Count; i++) read_input(i);
		// The null checks leave the bars alone until a bot or player character exists.
		if(ani2!=null)slid2.value = ani2.life;
		if(ani1!=null)slid1.value = ani1.life;
	}

   

    public void bot_dead()
    {
		// ControlledObject must carry Basic_anim here; the player gains 2 life.
		ControlledObject.GetComponent<Basic_anim>().life += 2;
        // Adds 88 to 120, and a replacement bot arrives 3 s later.
        score += UnityEngine.Random.Range(88, 121);
        Invoke("create_bot", 3);
    }


    public void ChangeCam()
	{
		if (!canchange)
		{
			canchange = true;
			// Leaving the car places the player at pos_out and makes it ControlledObject; entering
			// hides the player and hands control back to car.
			if (is_on)
			{
				is_on = false;
				Control_car.SetActive(false); cam_car.gameObject.SetActive(false);
				cam_player.gameObject.SetActive(true);
				Control_player.SetActive(true);
				player.transform.position = pos_out.transform.position;
				player.transform.rotation = pos_out.transform.rotation;
				player.SetActive(true);
				Debug.Log("Player Move");
				ControlledObject = player;
			}
			else if (!is_on)
			{
				Debug.Log("Enter Car");
				is_on = true;
				cam_car.gameObject.SetActive(true);
				Control_car.SetActive(true); cam_player.gameObject.SetActive(false);
				Control_player.SetActive(false);
				player.SetActive(false);
				ControlledObject = car;
			}
		}
	}
	private bool canchange;
	public void take_bonus()
	{
		// The same random sprite is used for both button states, and the boost button is then
		// enabled and shown.
		int index = Random.Range(0, sprite.Length);
		bt_boost.normalSprite = sprite[index];
		bt_boost.pressedSprite = sprite[index];
		bt_boost.activated = true;
		bt_boost.visible = true;
		son_take_bonus.Play();
		// Adds 100 to 249.
		score += UnityEngine.Random.Range(100, 250);
	}

	/// <summary>
	/// Axis and button names end with the pad number: pad 2 reads L_XAxis_2 and A_2, while the
	/// stick-press names have no underscore, giving big_L2.
	/// </summary>
	public void read_input(int iam)
	{
		inpot[iam].LeftStickX = Input.GetAxisRaw("L_XAxis_" + iam);
		inpot[iam].LeftStickY = Input.GetAxisRaw("L_YAxis_" + iam);
		inpot[iam].RightStickX = Input.GetAxisRaw("R_XAxis_" + iam);
		inpot[iam].RightStickY = Input.GetAxisRaw("R_YAxis_" + iam);
		inpot[iam].DPadX = Input.GetAxisRaw("DPad_XAxis_" + iam);
		inpot[iam].DPadY = Input.GetAxisRaw("DPad_YAxis_" + iam);
		inpot[iam].trigger_R = Input.GetAxisRaw("TriggersR_" + iam);
		inpot[iam].trigger_L = Input.GetAxisRaw("TriggersL_" + iam);
		inpot[iam].ButtonA = Input.GetButton("A_" + iam);
		inpot[iam].ButtonB = Input.GetButton("B_" + iam);
		inpot[iam].ButtonX = Input.GetButton("X_" + iam);
		inpot[iam].ButtonY = Input.GetButton("Y_" + iam);
		inpot[iam].LeftStickPress = Input.GetButton("big_L" + iam);
		inpot[iam].RightStickPress = Input.GetButton("big_R" + iam);
		inpot[iam].LeftBumper = Input.GetButton("LB_" + iam);
		inpot[iam].RightBumper = Input.GetButton("RB_" + iam);
		inpot[iam].start = Input.GetButton("Start_" + iam);
		inpot[iam].back = Input.GetButton("Back_" + iam);
		inpot[iam].bt_down = "A_" + iam;
		// GetButton is true on every held frame, but Create_Perso sets play, so holding Start
		// spawns only once per pad.
		if(Input.GetButton("Start_"+iam) && !inpot[iam].play)
        {
			Create_Perso(iam);
        }
	}
    /// <summary>
    /// Linear scan for the nearest object. Because minDist starts at 1000, objects 1000 or more
    /// away are ignored, and null is returned when the list is empty or nothing is closer.
    /// </summary>
    public GameObject proche(List<GameObject> arrayPlayers, Vector3 pos)
    {
		GameObject tMin = null;
		float minDist = 1000;
		foreach (GameObject t in arrayPlayers)
		{
			float dist = Vector3.Distance(t.transform.position, pos);
			if (dist < minDist)
			{
				tMin = t;
				minDist = dist;
			}
		}
		return tMin;
	}
void LateUpdate()
    {
		// One switch a frame: ChangeCam may switch again from the next frame on.
		canchange = false;
    }
}
