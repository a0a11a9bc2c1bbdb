using UnityEngine;

public class instance_Random : MonoBehaviour {

	// Use this for initialization
	void Start () {
        // Runs after GameController's Awake has set Instance. obj_bonus must not be empty.
        Instantiate(GameController.Instance.obj_bonus[Random.Range(0, GameController.Instance.obj_bonus.Length)], transform.position, Quaternion.identity);
        }
	
	// Update is called once per frame
	void Update () {
	
	}
}
