using UnityEngine;

public class hit : MonoBehaviour {
    public float Life = 5;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	void OnTriggerEnter(Collider Other)
	{
	    // 50000 far exceeds the lives set in GameController (12, 4 or 1), so any contact kills.
	    Other.gameObject.SendMessage ("takedmg_direct2", 50000, SendMessageOptions.DontRequireReceiver);
	}
}
