/*
 * Mirrors GameControl.instance.historyChat into a scroll view. numberOfChat counts how many
 * entries are already rows, so each UpdateHistory call, at start and on every ON_CHAT event,
 * builds rows only for newer entries. Ordinary entries become ChatHistoryEntity rows and winning
 * ones become MessWinEntity rows with cards and text. After building, the view jumps to the
 * bottom. A tenth of a second later, MoveToBottom removes the oldest row and list entry, one per
 * call, while more than maxChat exist.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class HistoryMessage : MonoBehaviour {

	[SerializeField] private GameObject historyScrollView;
	[SerializeField] private GameObject messageobj;
	[SerializeField] private GameObject winnerMessObj;
	private int numberOfChat = 0;
	[SerializeField] private ScrollRect scrollRect;
	private int maxChat = 20;

	void Awake() {
		scrollRect = GetComponent<ScrollRect>();
	}

	// Use this for initialization
	void Start() {
		this.registerListener(EventID.ON_CHAT,( sender,param ) => {
			UpdateHistory();
		});
		UpdateHistory();
	}

	void UpdateHistory() {

		List<object[]> chats = GameControl.instance.historyChat;

		GameObject mess;
		// Each entry is an object array holding name, user id, message, animation name, win type
		// and card ids, in that order. Any other layout fails the casts.
		for( int i = numberOfChat; i < chats.Count; i++ ) {

			object[] mobj = chats[i];
			string name = (string)mobj[0];
			string userId = (string)mobj[1];
			string mes = (string)mobj[2];
			string aniName = (string)mobj[3];
			int winType = (int)mobj[4];
			int[] lstArrCardWin = (int[])mobj[5];

			// Is not win
			if( winType == (int)GameData.WIN_TYPE.KHONG_THANG ) {
				mess = Instantiate(messageobj) as GameObject;

				mess.transform.SetParent(historyScrollView.transform);
				mess.transform.localScale = new Vector3(1f, 1f, 1f);
				Vector3 temp = mess.transform.localPosition;
				temp.z = 0f;
				mess.transform.localPosition = temp;

				ChatHistoryEntity chat = mess.GetComponent<ChatHistoryEntity>();
				if( chat != null ) {

					StringBuilder str = new StringBuilder();
					str.Append("[");
					str.Append(userId);
					str.Append("] ");
					str.Append(name);
					str.Append(": ");

					if( !string.IsNullOrEmpty(mes) ) {
						str.Append(mes);
						chat.SetContent(str.ToString(),string.Empty);
					}else {
						// An empty message means an emotion. The first two characters of aniName
						// are dropped and the rest is the icon number, so "ab7" gives "7".
						chat.SetContent(str.ToString(),aniName.Substring(2));
					}
				}
				
			} else { //win
				mess = Instantiate(winnerMessObj) as GameObject;

				GameObject txtofWin = Instantiate(messageobj) as GameObject;

				mess.transform.SetParent(historyScrollView.transform);
				mess.transform.localScale = new Vector3(1f, 1f, 1f);
				Vector3 temp = mess.transform.localPosition;
				temp.z = 0f;
				mess.transform.localPosition = temp;

				StringBuilder str = new StringBuilder();
				str.Append("[");
				str.Append(userId);
				str.Append("] ");
				str.Append(name);
				str.Append(AppConfig.ClientConfig.Language.GetText("poker_thong_bao_chien_thang"));
				str.Append("$");
				str.Append(winType.ToString());
				// A nonzero first card id appends the second text key and the message; otherwise
				// the third key ends the line.
				if( lstArrCardWin[0] != 0 ) {
					str.Append(AppConfig.ClientConfig.Language.GetText("poker_thong_bao_chien_thang_2"));
					str.Append(mes);
				} else {
					str.Append(AppConfig.ClientConfig.Language.GetText("poker_thong_bao_chien_thang_3"));
				}
					
				mess.GetComponent<MessWinEntity>().SetCardWin(lstArrCardWin);
				mess.GetComponent<MessWinEntity>().SetTextWin(str.ToString());
			}

			numberOfChat += 1;
		}

		scrollRect.normalizedPosition = new Vector2(0, 0);
		Invoke("MoveToBottom",0.1f);
	}

	void MoveToBottom() {
		scrollRect.normalizedPosition = new Vector2(0, 0);
		if( numberOfChat > maxChat ) {
			ChatHistoryEntity[] nObjs = historyScrollView.GetComponentsInChildren<ChatHistoryEntity>();
			if( nObjs.Length > 0 ) {
				numberOfChat--;
				GameControl.instance.historyChat.RemoveAt(0);
				Destroy(nObjs[0].gameObject);
			}
		}
	}
}
