using UnityEngine;
using System.Collections;

public class ExplodeChain : MonoBehaviour {

	public ExplodeChain () {
	}
	
	// Use this for initialization
	void Start () {
	}

	// Update is called once per frame
	void Update () {

	}

	public void Explode(float explodeTime) {
		
		// 自动销毁
		StartCoroutine("ExplodeAction", explodeTime);
	}

	/// <summary>
	/// This waits about 16 ticks of 0.02s before destroying the object; explodeTime only sets the
	/// starting t.
	/// </summary>
	IEnumerator ExplodeAction(float t)
	{
		yield return new WaitForSeconds(0.02f);
		// An explodeTime above 1 destroys the object after the first tick.
		if (t <= 1f) {
			StartCoroutine("ExplodeAction", t + 0.071f);
		} else {

			Destroy(this.gameObject);
		}
	}
}
