using UnityEngine;

public class follow : MonoBehaviour {
	public GameObject target;
	public bool rotat;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if (target != null) {
						// Follows on the ground plane: y is always 0, whatever the target's
						// height.
						transform.position = new Vector3 (target.transform.position.x, 0, target.transform.position.z);
						if(rotat)transform.rotation = target.transform.rotation;
				} else if (GameController.Instance.ControlledObject != null)
						target = GameController.Instance.ControlledObject;
	}
}
