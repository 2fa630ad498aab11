/*
 * Bridges Unity to Android Java push-notification classes through JNI wrappers. OnCreate hands the
 * current activity and a NotifyActionImpl proxy to the Java Notification class. The Java side then
 * calls the proxy back with a registration id or an incoming notification, and the proxy shows the
 * notification through Notification again. CheckNotificationClicked reads the notify extra from
 * the current activity.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Us.Mobile.CoreBase.Extention
{
    public class PushNotification

    {
        public PushNotification()
        {

        }



        public static void OnCreate()
        {
            // The current activity comes from UnityPlayer's static currentActivity field; the
            // using blocks dispose the class wrappers after each call.
            using (var actClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                AndroidJavaObject activity = actClass.GetStatic<AndroidJavaObject>("currentActivity");
                using (var gcmAndroid = new AndroidJavaClass("com.library.gcmandroid.Notification"))
                {
                    string notify = gcmAndroid.CallStatic<string>("onCreate", activity, new NotifyActionImpl());
                }
            }


        }

        private static void SendPushDeviceIdToServer(string deviceId)
        {

        }
        private static IEnumerator HandlePRX_GCMSendId_Response(string coderun, Dictionary<byte, object> param)
        {
            yield return null;
        }


        public static string CheckNotificationClicked()
        {
            using (var actClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                AndroidJavaObject activity = actClass.GetStatic<AndroidJavaObject>("currentActivity");
                using (var gcmAndroid = new AndroidJavaClass("com.library.ActivityAction"))
                {
                    string notify = gcmAndroid.CallStatic<string>("getExtra", activity, "notify");
                    return notify;
                }
            }

        }


        /// <summary>
        /// Unity routes Java interface calls to this proxy by method name, so these method names
        /// and their string parameters must match NotifyAction.
        /// </summary>
        private class NotifyActionImpl : AndroidJavaProxy
        {
            public NotifyActionImpl() : base("com.library.gcmandroid.NotifyAction") { }

            public void OnRegisterIdReceived(string regId)
            {
                SendPushDeviceIdToServer(regId);
            }

            public void OnNotifyReceived(string notify)
            {
                using (var actClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
                {
                    AndroidJavaObject activity = actClass.GetStatic<AndroidJavaObject>("currentActivity");
                    using (var gcmAndroid = new AndroidJavaClass("com.library.gcmandroid.Notification"))
                    {
                        // Each shown notification gets a new proxy instance as its callback
                        // target.
                        gcmAndroid.CallStatic("showNotification", activity, notify, new NotifyActionImpl());
                    }
                }
            }

            public void OnDebug(string log)
            {
            }
        }
    }
}
