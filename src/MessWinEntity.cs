/*
 * Fills a chat history win entry: SetTextWin sets its text, and SetCardWin loads a mini card for
 * each nonzero id and hides the card row when the first id is 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class MessWinEntity : ChatHistoryEntity {

	[SerializeField] Image[] cardsImage;
	[SerializeField] Text txt;
	[SerializeField] GameObject CardWinContainer;

	// Use this for initialization
	void Start () {
	
	}

	public void SetCardWin(int[] idCards){
		for (int i = 0; i < idCards.Length; i++) {
			if (idCards [i] != 0) {
				PopupAndLoadingScript.instance.LoadMiniCard (cardsImage [i], Card.GAME_MAU_BINH_POKER [idCards [i]-1]-1);
			} else {
				if (i == 0) {
					CardWinContainer.SetActive (false);
					break;
				}
			}
		}
	}

	public void SetTextWin(string s){
		txt.text = s;
	}
}
