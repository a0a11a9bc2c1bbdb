/*
 * Data asset grouping an animation clip, speed, timer, effect object, sound, direction and damage
 * multiplier, with defaults such as a 0.5 s timer.
 */
using UnityEngine;

public class sciptable : ScriptableObject {
	public string _name = "Normal";
	public AnimationClip animation;
	public float flichValue;
	public bool speedTuning;
	public float speedAnimation = 1;
	public float attackTimer = 0.5f;
	public GameObject attackFX;
	public AudioClip soundFX;
	public Basic_anim.Direction_vector direct;
	public float multipleDamage = 1;
	public float boost;
	public bool ready;
	public GameObject shoot;
	public AnimationCurve curve;

}
