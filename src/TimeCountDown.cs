/*
 * Counts a float timer down each frame, shows its whole seconds, and deactivates itself at zero or
 * below; SetTime starts it.
 */
using UnityEngine;
using UnityEngine.UI;
public class TimeCountDown : MonoBehaviour {

    [SerializeField]
    private Text txt_time;
    private bool isMB = false;
    public float timeCurrent
    {
        get;
        set;
    }
	// Update is called once per frame
	void Update () {
	    if (timeCurrent > 0)
	    {
	        // Without isMB the timer runs at 0.8 speed, so 10 seconds takes 12.5 real seconds.
	        timeCurrent -= Time.deltaTime*(isMB ? 1f : 0.8f);
	        txt_time.text = (int)timeCurrent + "";
	    }
	    else
	    {
            gameObject.SetActive(false);
	    }
    }

    public void SetTime(float time, bool isMB = false)
    {
        this.isMB = isMB;
        if (time > 0)
        {
            gameObject.SetActive(true);
        }
        timeCurrent = time;
    }
}
