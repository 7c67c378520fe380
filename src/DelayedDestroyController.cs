using UnityEngine;
using System.Collections;

public class DelayedDestroyController : MonoBehaviour {
	public 	float destroyDelay = 2.5f;	// The amount of time before the game object is destroyed.
	
	// Use this for initialization
	void Start () {
		StartCoroutine(DelayedDestroy());
	}
	
	/// <summary>
	/// Destroys the whole GameObject, not just this component. WaitForSeconds uses scaled time, so
	/// a timeScale of 0 holds it.
	/// </summary>
	protected IEnumerator DelayedDestroy () {
		// Wait for the amount of time set in the destroyDelay variable.
		yield return new WaitForSeconds(destroyDelay);
		// Destroy this game object.
		Destroy(gameObject);
	}
}
