/*
 * Throws a grenade forward and upward; three seconds later it spawns the explosion, sends takedmg
 * 50 to every hit of a 20-radius sphere cast, and destroys itself.
 */
using UnityEngine;
using System.Collections;

public class grenade : MonoBehaviour {
    public Vector3 velo;
    private Vector3 last_pos;
    public bool start;
    // Use this for initialization
    IEnumerator Start () {
        velo = transform.forward * 15;
        velo.y += 5;
        yield return new WaitForSeconds(0.3f);
        // For the first 0.3 s it stays a trigger child; then it is detached and launched.
        GetComponent<Collider>().isTrigger = false;
        transform.parent = null;
        GetComponent<Rigidbody>().velocity = velo;
        start = true;
        yield return new WaitForSeconds(1);
        yield return new WaitForSeconds(1);
        yield return new WaitForSeconds(1);
        Instantiate(GameController.Instance.explosion, transform.position, Quaternion.identity);
        RaycastHit[] hitall = Physics.SphereCastAll(transform.position, 20, transform.up, 20);
        Debug.Log("hitgrenade" + hitall.Length);
        for (int i = 0; i < hitall.Length; ++i)
            {
                hitall[i].collider.gameObject.SendMessage("takedmg", 50, SendMessageOptions.DontRequireReceiver);
            }
		Destroy(gameObject);
    }
    void Update () {
        // Each frame the velocity is pulled toward zero by a deltaTime fraction, acting as drag.
        GetComponent<Rigidbody>().velocity = Vector3.Lerp(GetComponent<Rigidbody>().velocity, Vector3.zero, Time.deltaTime);
	}
}
