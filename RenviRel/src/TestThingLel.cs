/*
 * A context-menu test that nests coroutines 500 deep, each one waiting on the next, and logs at
 * both ends.
 */
using UnityEngine;
using System.Collections;
using RenviRel.Cinematics;

public class TestThingLel : MonoBehaviour 
{
	public DynamicTarget	Target;

	void				Awake()
	{
	}

	[ContextMenu("Test")]
	void				Test()
	{
		StartCoroutine(UpdateLel(500));
	}

	IEnumerator			UpdateLel(int deep)
	{
		deep--;
		if (deep == 0)
		{
			Debug.Log("Done. Returning");
			yield break;
		}
		yield return StartCoroutine(UpdateLel(deep));
		// Only the outermost call, started with 500, holds 499 here after its decrement.
		if (deep == 499)
		{
			Debug.Log("Done.");
		}
		yield break;
	}
}
