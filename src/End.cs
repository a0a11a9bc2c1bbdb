using UnityEngine;

public class End : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Runs on every physics step while another collider stays inside, so it logs once per step.
    /// </summary>
    void OnTriggerStay(Collider Other)
    {
        Debug.Log(" i'am on");
    }
}
