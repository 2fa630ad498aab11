using UnityEngine;

/// <summary>
/// A bet door of the dice tables as their scenes hold it, beside its Button: child 0 lights when
/// the door wins, child 1 is its face, child 2 holds the chips thrown on it.
/// </summary>
public class BetDoorParts : MonoBehaviour
{
	public GameObject winLight, face, chips;
}
