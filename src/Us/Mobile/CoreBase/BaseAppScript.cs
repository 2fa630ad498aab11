/*
 * Watches the in-game connection each frame, but only while none of the login, lobby or room
 * scenes is loaded. Update counts time toward an automatic exit and starts one IEReconnect
 * coroutine when the connection drops. It sends the player to the login scene when reconnecting
 * fails. isDisconnected and isLostConnection carry state between Update and IEReconnect across
 * frames.
 */
using System.Collections;
using System.Collections.Generic;
using Us.Mobile.CoreBase.Controller;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Newtonsoft.Json.Linq;
using Us.Mobile.CoreBase;
using Broadcast;

namespace Us.Mobile.CoreBase
{
    public class BaseAppScript : ScreenScript
    {
        public BaseAppScript ()
        {
            
        }

        /// <summary>
        /// Set by the callback of the no-internet message in IEReconnect; Update clears it and
        /// isDisconnected on the next frame.
        /// </summary>
        private bool isLostConnection = false;
        /// <summary>
        /// True while a reconnect attempt is pending, so Update starts no second IEReconnect.
        /// </summary>
        private bool isDisconnected = false;

        protected void Update()
        {
            if (!SceneManager.GetSceneByName("login").isLoaded)
            {
                if (!SceneManager.GetSceneByName("lobby").isLoaded)
                {
                    if (!SceneManager.GetSceneByName("room").isLoaded)
                    {
                        // The timer stops growing near 93 seconds; once it passes 90, the branch
                        // below sends autoExit and loads login.
                        if (GameControl.instance.timeToQuitGame < 93f)
                        {
                            GameControl.instance.timeToQuitGame += Time.deltaTime;
                        }

                        if (GameControl.instance.timeToQuitGame > 90f)
                        {
                            AppConfig.GameConfig.isDisconnectFromGame = true;
                            JObject json = new JObject();
                            json["evt"] = "autoExit";
                            GameControl.instance.cubeia.sendDataGame(json);
                            StartCoroutine(IELoadSceneLogin());
                            return;
                        }
                        if (!isDisconnected && GameControl.instance.cubeia != null && !GameControl.instance.cubeia.isConnected())
                        {
                            isDisconnected = true;
                            StartCoroutine(IEReconnect());
                        }
                        // Reached only after the no-internet message callback runs; a connection
                        // still down then ends in the login scene, otherwise watching resumes.
                        if (isLostConnection)
                        {
                            isDisconnected = false;
                            isLostConnection = false;
                            if (GameControl.instance.cubeia != null && !GameControl.instance.cubeia.isConnected())
                            {
                                AppConfig.GameConfig.isDisconnectFromGame = true;
                                StartCoroutine(IELoadSceneLogin());
                            }
                        }

                    }
                }
            }
        }

        private IEnumerator IELoadSceneLogin()
        {
            yield return new WaitForEndOfFrame();
            LoadAssetBundle.LoadScene("login", "login", null, 0.01f);
        }

        private IEnumerator IEReconnect()
        {
            GameControl.instance.cubeia.Connect(AppConfig.GameConfig.IP, AppConfig.GameConfig.PORT);
            PopupAndLoadingScript.instance.toast.ShowReconnect("Đang kết nối lại...");
            // After one second with no network reachability, the attempt is left to the message.
            // With the network reachable, isDisconnected is cleared so a later drop can start a
            // new attempt.
            yield return new WaitForSeconds(1);
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                PopupAndLoadingScript.instance.HideLoading();
                PopupAndLoadingScript.instance.messageSytem.OnShow(AppConfig.ClientConfig.Language.GetText("reconect_disconnect"), () =>
                {
                    isLostConnection = true;
                });
                yield break;
            }
            isDisconnected = false;
        }


    }
}
