/*
 * Keeps this object 0.1 units below its parent every frame.
 */
using UnityEngine;

public class TextShadow : MonoBehaviour {

	void Update () {
		transform.position = new Vector3 (transform.parent.position.x, transform.parent.position.y - 0.1f, transform.parent.position.z);
	}

}
