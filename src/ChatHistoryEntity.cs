/*
 * Shows one chat history line. SetContent writes the text at once. Only when an icon number is
 * given does it activate the object and load the sprite "icon_" plus that number from the
 * "emotions" bundle one frame later.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ChatHistoryEntity : MonoBehaviour {

	[SerializeField] private Text messTxt;
	[SerializeField] private Image imgEmo;

	public void SetContent( string mess, string iconNumber ) {

		messTxt.text = mess;
		if( !string.IsNullOrEmpty(iconNumber) ) {
			// Emotion
			gameObject.SetActive(true);
			GameControl.instance.StartCoroutine(SetIcon(iconNumber));
		}
	}

	private IEnumerator SetIcon(string iconNumber) {

		yield return new WaitForEndOfFrame();
		LoadAssetBundle.LoadSprite(imgEmo, "emotions", "icon_" + iconNumber, null, null);
	}
}
