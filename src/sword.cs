/*
 * Deals hits from a weapon trigger: while ready, touching anything whose root has a different
 * Basic_anim sends takedmg with this owner, then disarms every ready_to_fight receiver under its
 * own root.
 */
using UnityEngine;

public class sword : MonoBehaviour {
 public bool ready;
 public Basic_anim action;

	void Start () {
		
	        action=gameObject.transform.root.GetComponent<Basic_anim>();
		gameObject.layer=4;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void ready_to_fight(bool read)
	{
	   ready=read;
	}

public void OnTriggerStay(Collider other) {
 if (ready&&other.gameObject.transform.root.GetComponent<Basic_anim>()!=null&&other.gameObject.transform.root.GetComponent<Basic_anim>()!=action)
  {
  Debug.Log("Trigger Stay");
 other.transform.gameObject.SendMessage("takedmg",action,SendMessageOptions.DontRequireReceiver);
 // Disarming stops a continuing overlap from dealing damage again on each physics step until
 // rearmed.
 transform.root.BroadcastMessage("ready_to_fight",false);
 }
}

}
