using UnityEngine;

public class matbylvl : MonoBehaviour {
  public Material[] mat;
  public bool bylvl;
  public  int plus;

	// Use this for initialization
	void Start () {
	  if(bylvl)
	  {
	  // Modulo wraps the level index; with 3 materials, level 4 plus 0 picks index 1.
	  GetComponent<Renderer>().material=mat[(GameManager.me.inlevel+plus)%mat.Length];
	  }
	  else
	  {
	  // Int Range excludes the max, so every index can be picked.
	  GetComponent<Renderer>().material=mat[UnityEngine.Random.Range(0,mat.Length)];
	  }
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
