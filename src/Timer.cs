using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A seat's turn timer: shows the seconds left and hides when they run out. On the local
/// player's own turn the clock hurries them with a sound for the last seconds.
/// </summary>
public class Timer : MonoBehaviour
{
	private const float HURRY_TIME = 5f;

	[SerializeField]
	private Text txt_time;

	private float timeLeft;
	private bool isMine;
	private bool hurried;

	/// <summary>
	/// A time of 0 or less stops and hides the timer.
	/// </summary>
	public void SetTime (float time, bool isMine = false)
	{
		this.isMine = isMine;
		timeLeft = time;
		hurried = time <= HURRY_TIME;
		gameObject.SetActive (time > 0);
		ShowTime ();
	}

	void Update ()
	{
		timeLeft -= Time.deltaTime;
		if (timeLeft <= 0) {
			timeLeft = 0;
			gameObject.SetActive (false);
			return;
		}
		if (isMine && !hurried && timeLeft <= HURRY_TIME) {
			hurried = true;
			if (SoundControl.instance != null) {
				SoundControl.instance.PlaySound (SoundControl.CLOCKHURRY);
			}
		}
		ShowTime ();
	}

	private void ShowTime ()
	{
		txt_time.text = Mathf.CeilToInt (timeLeft).ToString ();
	}
}
