/*
 * Extension coroutines that any object can call; each must be run with StartCoroutine or yielded
 * from another coroutine. WaitUntilNotify polls FinishWait, then waits for the end of the frame.
 */
using System.Collections;
using System.Collections.Generic;
using Broadcast;
using UnityEngine;

namespace Us.Mobile.CoreBase.Extention
{
    public static class WaitEx
    {
        public static IEnumerator WaitForSeconds(this object controller, float seconds)
        {
            yield return new WaitForSeconds(seconds);
        }

        public static IEnumerator WaitUntilNotify(this object controller, WaitNotify notify)
        {
            // Polling every 0.5 seconds means a flag set just after a check is seen up to 0.5
            // seconds later.
            while (notify.FinishWait == false)
                yield return new WaitForSeconds(0.5f);
            yield return new WaitForEndOfFrame();
        }

        public static IEnumerator WaitUntilNotify(this object controller, WaitNotify notify, float interval)
        {
            while (notify.FinishWait == false)
                yield return new WaitForSeconds(interval);
            yield return new WaitForEndOfFrame();
        }
    }
}
