using UnityEngine;

public class vehicule : MonoBehaviour {

 public  bool player;

	void Start () {
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
	
	void OnTriggerEnter(Collider other)
	{
	    // Only the player's vehicle collects bonus pickups; others pass through them.
	    if(player&&other.tag=="bonus")
		{
		  GameController.Instance.take_bonus();
		  Destroy(other.gameObject);
		  }
	}
}
