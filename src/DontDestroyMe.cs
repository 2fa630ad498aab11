/*
 * Marks its GameObject in Awake so scene loads don't destroy it.
 */
using UnityEngine;

public class DontDestroyMe : MonoBehaviour
{
	void Awake()
	{
		DontDestroyOnLoad (gameObject);
	}
}
