using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A character of the perso and bot prefabs. The player's walks by its pad, attacks, throws
/// grenades and fires the chosen weapon; a bot walks to the nearest player and attacks. The
/// Animator's start behaviours call the state hooks (Every_Start, Every_Update, Every_End and the
/// EMenuMode methods by name).
/// </summary>
public class Basic_anim : MonoBehaviour
{
	public enum Direction_vector { forward, back, up }
	public enum Imake { idle, attack }
	public enum EMenuMode { nothing, move, stop }

	public int iam;
	public int life;
	public bool bot;
	public string make;
	public bool onetime;

	const float pace = 3;
	const float reach = 2;
	bool can_move;
	bool dead;
	bool last_b, last_x;
	Vector3 direction;

	public void nothing() { }
	public void move() { can_move = true; }
	public void stop() { can_move = false; }

	public void change_action(string mode)
	{
		if (mode == EMenuMode.move.ToString()) move();
		else if (mode == EMenuMode.stop.ToString()) stop();
	}

	public void OnStateMachineEnter(Animator animator, int stateMachinePathHash)
	{
		onetime = false;
		move();
	}

	// Arms the weapons once per attack.
	public void Every_Start()
	{
		if (make == Imake.attack.ToString() && !onetime)
		{
			onetime = true;
			BroadcastMessage("ready_to_fight", true);
		}
	}

	public void Every_Update()
	{
		if (can_move && direction.magnitude > 0)
		{
			transform.rotation = Quaternion.LookRotation(direction);
			transform.position += direction * pace * Time.deltaTime;
		}
	}

	public void Every_End()
	{
		BroadcastMessage("ready_to_fight", false);
	}

	void Update()
	{
		GameController game = GameController.Instance;
		if (bot)
		{
			direction = Vector3.zero;
			GameObject target = game.proche(characters(false), transform.position);
			if (target == null) return;
			Vector3 way = target.transform.position - transform.position;
			way.y = 0;
			if (way.magnitude < reach) attack();
			else direction = way.normalized;
			return;
		}
		GameController.control pad = game.inpot[iam];
		direction = new Vector3(pad.LeftStickX, 0, pad.LeftStickY);
		if (pad.ButtonA) attack();
		// One throw or shot per press.
		if (pad.ButtonB && !last_b)
		{
			GameObject obi = (GameObject)Instantiate(game.Grenade, transform.position, transform.rotation);
			obi.transform.parent = transform;
		}
		if (pad.ButtonX && !last_x)
		{
			GameObject obi = (GameObject)Instantiate(GameManager.me.weapon[GameManager.me.inweapon].iam, transform.position + transform.forward * 1.5f, transform.rotation);
			Missile missile = obi.GetComponent<Missile>();
			if (missile != null)
			{
				missile.mono = this;
				missile.target = game.proche(characters(true), transform.position);
			}
		}
		last_b = pad.ButtonB;
		last_x = pad.ButtonX;
	}

	void attack()
	{
		if (make != Imake.attack.ToString()) GetComponent<Animator>().Play(Imake.attack.ToString());
	}

	List<GameObject> characters(bool bots)
	{
		List<GameObject> list = new List<GameObject>();
		foreach (GameObject obj in GameObject.FindGameObjectsWithTag(tag))
		{
			Basic_anim other = obj.GetComponent<Basic_anim>();
			if (other != null && other.bot == bots) list.Add(obj);
		}
		return list;
	}

	public void takedmg(int dmg) { damage(dmg); }
	// Sword and Missile send the attacker: one point.
	public void takedmg(MonoBehaviour from) { damage(1); }
	public void takedmg_direct2(int dmg) { damage(dmg); }

	void damage(int dmg)
	{
		life -= dmg;
		if (life > 0 || dead) return;
		dead = true;
		if (bot)
		{
			GameController.Instance.bot_dead();
			Destroy(gameObject);
		}
		else GameController.Instance.crash();
	}
}
