using UnityEngine;

/// <summary>
/// Turns its object about y every frame; the shop adds it to the character preview.
/// </summary>
public class HotEnable : MonoBehaviour {
	public enum Do {
		rotation
	}
	public Do me;

	void Update () {
		if (me == Do.rotation) {
			transform.rotation = transform.rotation * Quaternion.Euler (0, 90 * Time.deltaTime, 0);
		}
	}
}
