/*
 * Each time the object is enabled, hides its direct children, then shows them again after
 * delayTime seconds through a coroutine.
 */
using System.Collections;
using UnityEngine;

public class NDelayReset1 : MonoBehaviour
{
	private Transform _t;

	public float delayTime = 1.0f;

	void Awake()
	{
		_t = transform;
	}

	void OnEnable()
	{
		foreach (Transform t in _t)
		{
			t.gameObject.SetActive(false);
		}
		StartCoroutine(DelayFunc());
	}

	private IEnumerator DelayFunc()
	{
		yield return new WaitForSeconds(delayTime);
		foreach (Transform t in _t)
		{
			t.gameObject.SetActive(true);
		}

	}
}
