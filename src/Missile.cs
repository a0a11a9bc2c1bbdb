/*
 * Moves a projectile forward each frame, steering toward target while homming is on, and damages
 * objects whose tag differs from its own. Start turns homing off after 0.25 seconds and destroys
 * obj one second later. A collision sends takedmg with 1, spawns a two-second prefab_destroy copy
 * and destroys the missile; a trigger contact with a non-trigger collider sends takedmg with mono
 * and leaves the missile alive.
 */
using UnityEngine;
using System.Collections;

public class Missile : MonoBehaviour
{
    public float speed;
    public int   atk;

    public GameObject obj;

    // 誘導のオン、オフを切り替えます。
    public bool              homming = false;
    public GameObject        target;
    public GameObject        send;
    public MonoBehaviour     mono;
    public GameObject        prefab_destroy;

    IEnumerator Start()
    {
        // Homing therefore lasts only this first quarter second.
        yield return new WaitForSeconds(0.25f);

        homming = false;
        Destroy(obj, 1f);
    }

    void Update()
    {
        // Speed is in units per second; at speed 20 and 60 fps the missile moves about 0.33 units
        // per frame.
        transform.position += transform.forward * speed * Time.deltaTime;

        if (homming && target != null)
        {
            // The factor 35 * deltaTime exceeds 1 below about 35 fps, where Lerp clamps it and the
            // missile snaps straight toward the target.
            transform.rotation = Quaternion.Lerp(transform.rotation,
                                            Quaternion.LookRotation(target.transform.position - transform.position),
                                            35 * Time.deltaTime);
        }
    }

    void    OnDestroy()
    {
        Debug.Log("Missile Destroy");
    }


    public void OnCollisionEnter(Collision other)
    {
        if (other.gameObject.tag == gameObject.tag)
        {
        }
        else
        {
            other.transform.gameObject.SendMessage("takedmg", 1, SendMessageOptions.DontRequireReceiver);

            if (prefab_destroy != null)
            {
                GameObject go = (GameObject)Instantiate(prefab_destroy, gameObject.transform.position, Quaternion.identity);
                Destroy(go, 2f);
            }
            Destroy(gameObject);
        }
    }
    public void OnTriggerEnter(Collider other)
    {
        if (other.isTrigger)
        {

        }
        else
        {
            if (other.gameObject.tag == gameObject.tag)
            {
            }

            else
            {
                other.transform.gameObject.SendMessage("takedmg", mono, SendMessageOptions.DontRequireReceiver);

                if (prefab_destroy != null)
                {
                    GameObject go = (GameObject)Instantiate(prefab_destroy, gameObject.transform.position, Quaternion.identity);
                    Destroy(go, 2f);
                }
            }
        }
    }
}
