/*
 * Animates a bomb object: MoveTo records its world position and lerps it onto its parent's
 * position, while Explode plays the particle system, hides the mesh and destroys the object after
 * the given delay.
 */
using UnityEngine;
using System.Collections;

public class BombScript : MonoBehaviour {

	Vector3 oldPosition;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}


	IEnumerator MoveToParent(float t)
	{
		// Transition animation
		transform.position = Vector3.Lerp(oldPosition, transform.parent.position, t);
		
		yield return new WaitForSeconds(0.02f);
		
		// Steps of 0.071 give sixteen positions, t = 0 to 1.065, about 0.02 s apart; Lerp clamps
		// above 1, so the last one lands on the parent.
		if (t <= 1f)
			StartCoroutine("MoveToParent", t + 0.071f);
	}

	IEnumerator AutoDestroy(float t)
	{
		yield return new WaitForSeconds(t);

		Destroy(transform.gameObject);
	}

	public void Rotate(Vector3 angle) {
		transform.localRotation = Quaternion.Euler(angle + new Vector3(-90f,0f,0f));
	}

	public void MoveTo() {

		// 记住当前的位置
		oldPosition = transform.position;

		// 逐渐位移到父目录下
		StartCoroutine("MoveToParent", 0f);
	}

	public void Explode(float explodeTime) {	
		GetComponent<ParticleSystem> ().Play ();
		GetComponent<MeshRenderer> ().enabled = false;
		StartCoroutine ("AutoDestroy", explodeTime);
	}

}
