/*
 * Turns this UI arrow toward GameController's objend as seen from the controlled object, and hides
 * the image when either is missing.
 */
using UnityEngine;
using UnityEngine.UI;

public class flechelook : MonoBehaviour {
    public RectTransform rec;
    public Image img;
	void Start () {
        rec = this.gameObject.GetComponent<RectTransform>();
        img = this.gameObject.GetComponent<Image>();
	}
	
	void LateUpdate ()
    {
        if (GameController.Instance.objend && GameController.Instance.ControlledObject != null)
        {
            var vec = rec.eulerAngles;
            Vector3 Target = GameController.Instance.objend.transform.position;
            Vector3 relative = GameController.Instance.ControlledObject.transform.InverseTransformPoint(Target);
            // Heading in the controlled object's frame: a target ahead gives 0 and one to the
            // right gives 90, which the negation turns clockwise.
            float angle = Mathf.Atan2(relative.x, relative.z) * Mathf.Rad2Deg;
            vec.z = -angle;
            rec.eulerAngles = vec;
            img.enabled = true;
        }
        else img.enabled = false;
    }
}
