/*
 * Rates a poker hand on a scale of 1 to 8 and shows its type name on a label. AddCardHand and
 * AddComunityCard feed in hole cards and board cards one at a time. One of the four GetScore
 * methods then scores the hand. The three later ones merge both lists and classify them with
 * CheckGroup (repeated ranks) and CheckThungSanh (suits and runs, with an optional four-card draw
 * mode). They show the stronger type's text and map the types to a score that drops when no hole
 * card takes part. ChangeSlider animates the slider toward a score, ChangeIconSlider colours it by
 * its current value, and Reset clears the lists and display between hands.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class HandStrength : MonoBehaviour {

	/// <summary>
	/// Hole cards, each created with isCardHand true. The list is allocated only on the first
	/// AddCardHand call, so every GetScore method needs that call to have happened first.
	/// </summary>
	List<CardHandStrengthEntity> listCardHand;
	/// <summary>
	/// Board cards, marked isCardHand false and allocated only by AddComunityCard; the three
	/// GetScore methods that merge both lists read it.
	/// </summary>
	List<CardHandStrengthEntity> listComunityCard;
	List<CardHandStrengthEntity> listMadeHand;
	List<CardHandStrengthEntity> listDrawHand;
	public ETypeCardPoker typeCommunity;
	public ETypeCardPoker typeCardHand;
	public ETypeCardPoker typeMadeHand;
	public ETypeCardPoker typeDrawHand;


	[SerializeField] Slider handStrengthLevel;
	[SerializeField] Text handStrengthTxt;
	[SerializeField] Sprite greenLine;
	[SerializeField] Sprite redLine;
	[SerializeField] Sprite orangeLine;
	[SerializeField] Image sliderSprite;

	/// <summary>
	/// Empties the text and sets the slider to 0 at once, without the animation; the lists are
	/// emptied but kept, so later Add calls reuse them.
	/// </summary>
	public void Reset(){
		handStrengthTxt.text = string.Empty;
		handStrengthLevel.value = 0;
		if (listCardHand != null) {
			listCardHand.Clear ();
		}
		if (listComunityCard != null) {
			listComunityCard.Clear ();
		}
	}

	/// <summary>
	/// Wraps a card id as a hole card; GetValue reads its rank and (id - 1) / 13 its suit, and the
	/// isCardHand flag lets CheckTrashHand tell whether a result uses the player's cards.
	/// </summary>
	public void AddCardHand(int cId){
		if (listCardHand == null) {
			listCardHand = new List<CardHandStrengthEntity> ();
		}
		CardHandStrengthEntity c = new CardHandStrengthEntity ();
		c.id = cId;
		c.isCardHand = true;
		listCardHand.Add (c);
		Debug.LogError ("add card hand:" + cId);
	}

	/// <summary>
	/// Same as AddCardHand but for board cards, so they never count as the player's own in
	/// CheckTrashHand.
	/// </summary>
	public void AddComunityCard(int cId){
		if (listComunityCard == null) {
			listComunityCard = new List<CardHandStrengthEntity> ();
		}
		CardHandStrengthEntity c = new CardHandStrengthEntity ();
		c.id = cId;
		c.isCardHand = false;
		Debug.LogError ("add community hand:" + cId);
		listComunityCard.Add (c);
	}

	/// <summary>
	/// Scores the two hole cards alone and returns 0 when there are not exactly two or when an id
	/// is 0. The text is set to MAU_THAU first and switches to DOI only for a pair. Example: ids 12
	/// and 13 give ranks 13 and 14 in the same suit, so the suited branch returns 8.
	/// </summary>
	public int GetScorePreFlopTurn(){
		CardHandWinTypeEntity winType = new CardHandWinTypeEntity ();
		winType.winType = ETypeCardPoker.MAU_THAU;
		DisplayWintye (winType);
		//apply for Hai, chỉ có 2 quân bài trên tay
		if (listCardHand.Count != 2)
			return 0;
		List<int> listValue = new List<int> ();
		foreach(CardHandStrengthEntity c in listCardHand){
			listValue.Add (GetValue(c.id));
			if (GetValue (c.id) == 0) {
				return 0;
			}
		}
		
		// Swaps so listValue[0] is the lower rank; every rank test below relies on that order.
		if (listValue [0] > listValue [1]) {
			int temp = listValue [0];
			listValue [0] = listValue [1];
			listValue [1] = temp;
		}

		//check doi
		if (listValue [0] == listValue [1]) {
			winType.winType = ETypeCardPoker.DOI;
			DisplayWintye (winType);
			// A pair always returns inside this block, since ranks run from 2 to 14: jacks or
			// higher give 8, sevens 4, fives and sixes 3, fours and lower 2.
			if (listValue [0] >= 11) {
				return 8;
			}else if (listValue [0] == 10) {
				return 7;
			}else if (listValue [0] == 9) {
				return 6;
			}else if (listValue [0] == 8) {
				return 5;
			}else if (listValue [0] == 7) {
				return 4;
			}else if (listValue [0] >= 5) {
				return 3;
			}else if (listValue [0] <= 4) {
				return 2;
			}
		}

		// Suited and unsuited hands use separate tables keyed on the (lower, higher) ranks.
		if(CheckDongChat(listCardHand)){
			if (listValue [0] == 13) {
				return 8;
			}else if (listValue [0] >= 12) {
				return 7;
			}else if (listValue [0] == 11 
				|| (listValue [0] == 10 && listValue [1] == 11)
				|| (listValue [0] == 10 && listValue [1] == 14)) {
				return 6;
			}else if (listValue [0] == 10 && listValue [1] == 13 ||
				(listValue [0] == 10 && listValue [1] == 12) ||
				(listValue [0] == 9 && listValue [1] == 11) ||
				(listValue [0] == 9 && listValue [1] == 10) ||
				(listValue [0] == 8 && listValue [1] == 9)) {
				return 5;
			}else if (listValue [0] <= 9 && listValue [1] == 14
				||(listValue [0] == 9 && listValue [1] == 12)
				||(listValue [0] == 9 && listValue [1] == 10)
				||(listValue [0] == 7 && (listValue [1] == 8 || listValue [1] == 9))
				||(listValue [0] == 6 && listValue [1] == 7)
			) {
				return 4;
			}else if (listValue [0] == 9 && listValue [1] == 13
				||(listValue [0] == 8 && listValue [1] == 11)
				||(listValue [0] == 6 && listValue [1] == 8)
				||(listValue [0] == 5 && listValue [1] == 7)
				||(listValue [0] == 4 && listValue [1] == 5)
			){
				return 3;
			}else if (listValue [0] <= 8 && listValue [1] == 13
				||(listValue [0] == 8 && listValue [1] == 12)
				||(listValue [0] == 7 && listValue [1] == 10)
				||(listValue [0] == 4 && listValue [1] == 6)
				||(listValue [0] == 3 && listValue [1] == 5)
				||(listValue [0] == 3 && listValue [1] == 4)
			){
				return 2;
			}
		}else{
			// Unsuited: a lower card of 13 can only pair with an ace here, which scores 7; pairs
			// of ranks outside the listed ones score 1.
			if (listValue [0] == 13 ) {
				return 7;
			}else if (listValue [0] == 12 && listValue [1] == 14){
				return 6;
			}else if (listValue [0] == 11 && listValue [1] == 14
				|| (listValue [0] == 12 && listValue [1] == 13)){
				return 5;
			}else if (listValue [0] == 11 && (listValue [1] == 12 || listValue [1] == 13) 
				|| (listValue [0] == 10 && listValue [1] == 11)){
				return 4;
			}else if (listValue [0] == 10 ) {
				if (listValue [1] == 12 || listValue [1] == 13 || listValue [1] == 14) {
					return 3;
				}
			}else if (listValue [0] == 9 && (listValue [1] == 10 || listValue [1] == 11) 
				|| (listValue [0] == 8 && listValue [1] == 9)){
				return 2;
			}else{
				return 1;
			}
		}
		// Suited hands that match no entry above end here with 1.
		return 1;
	}

	/// <summary>
	/// Scores hole and board cards together from complete hands only. The text shows whichever
	/// result has the larger enum value, and ties go to CheckThungSanh. When neither result uses a
	/// hole card, the board alone makes the hand, and each type scores lower: a straight on the
	/// board gives 4 instead of 5.
	/// </summary>
	public int GetScoreRiverTurn(){
		List<CardHandStrengthEntity> arr = new List<CardHandStrengthEntity> ();
		arr.AddRange (listCardHand);
		arr.AddRange (listComunityCard);
		CardHandWinTypeEntity entityCard = CheckGroup (arr);
		CardHandWinTypeEntity entityThungSanh = CheckThungSanh (arr, false);
		if (entityCard.winType > entityThungSanh.winType) {
			DisplayWintye (entityCard);
		} else {
			DisplayWintye (entityThungSanh);
		}
		// An empty arrWin also counts as trash, so only a result built with at least one hole card
		// makes trashHand false.
		bool trashHand = CheckTrashHand (entityCard) && CheckTrashHand (entityThungSanh);
		if (!trashHand) {

			if (entityThungSanh.winType == ETypeCardPoker.THUNG_PHA_SANH) {
				return 8;
			}else if (entityThungSanh.winType == ETypeCardPoker.SANH_DONG_CHAT || entityCard.winType == ETypeCardPoker.TU_QUY ) {
				return 7;
			}else if (entityCard.winType == ETypeCardPoker.CU_LU) {
				return 6;
			}else if (entityThungSanh.winType == ETypeCardPoker.SANH || entityThungSanh.winType == ETypeCardPoker.THUNG) {
				return 5;
			}else if (entityCard.winType == ETypeCardPoker.XAM ) {
				return 4;
			}else if (entityCard.winType == ETypeCardPoker.THU) {
				return 3;
			}else if (entityCard.winType == ETypeCardPoker.DOI) {
				return 2;
			}

		}else{
			if (entityThungSanh.winType == ETypeCardPoker.THUNG_PHA_SANH) {
				return 6;
			}else if (entityThungSanh.winType == ETypeCardPoker.SANH_DONG_CHAT ) {
				return 5;
			}else if (entityThungSanh.winType == ETypeCardPoker.THUNG || entityThungSanh.winType == ETypeCardPoker.SANH
				|| entityCard.winType == ETypeCardPoker.CU_LU
			) {
				return 4;
			}else if (entityCard.winType == ETypeCardPoker.XAM ) {
				return 3;
			}else if (entityCard.winType == ETypeCardPoker.THU) {
				return 2;
			}
		}
		// Reached when no listed type applies, for example MAU_THAU or a DOI made by the board
		// alone.
		return 1;
	}

	/// <summary>
	/// Like GetScoreRiverTurn, but also runs CheckThungSanh in draw mode, so an unfinished straight
	/// or flush raises the score of a made group. Example: a THU plus a four-card SANH draw that
	/// uses a hole card matches no earlier branch and returns 5.
	/// </summary>
	public int GetScoreRoundTurn(){
		List<CardHandStrengthEntity> arr = new List<CardHandStrengthEntity> ();
		arr.AddRange (listCardHand);
		arr.AddRange (listComunityCard);
		CardHandWinTypeEntity entityCard = CheckGroup (arr);
		CardHandWinTypeEntity entityThungSanh = CheckThungSanh (arr, false);
		CardHandWinTypeEntity entityThungSanhDraw = CheckThungSanh (arr, true);
		if (entityCard.winType > entityThungSanh.winType) {
			DisplayWintye (entityCard);
		} else {
			DisplayWintye (entityThungSanh);
		}
		// Trash only when all three results lack hole cards; then draws are ignored and only
		// TU_QUY, XAM or THU score above 1.
		bool trashHand = CheckTrashHand (entityCard) && CheckTrashHand (entityThungSanh) && CheckTrashHand(entityThungSanhDraw);
		if (!trashHand) {
			if (entityThungSanh.winType == ETypeCardPoker.THUNG_PHA_SANH
				|| entityThungSanh.winType == ETypeCardPoker.SANH_DONG_CHAT ) {
				return 8;
			}else if (entityCard.winType == ETypeCardPoker.CU_LU || entityCard.winType == ETypeCardPoker.TU_QUY) {
				return 7;
			}else if(entityThungSanh.winType == ETypeCardPoker.THUNG || entityThungSanh.winType == ETypeCardPoker.SANH
				||(entityThungSanhDraw.winType == ETypeCardPoker.SANH_DONG_CHAT && (entityCard.winType == ETypeCardPoker.THU || entityCard.winType == ETypeCardPoker.XAM))
				) {
				return 6;
			}else if (entityCard.winType == ETypeCardPoker.XAM 
				|| ((entityThungSanhDraw.winType == ETypeCardPoker.SANH || entityThungSanhDraw.winType == ETypeCardPoker.THUNG) && entityCard.winType == ETypeCardPoker.THU)
				|| (entityThungSanhDraw.winType == ETypeCardPoker.SANH_DONG_CHAT && entityCard.winType == ETypeCardPoker.XAM)
			) {
				return 5;
			}else if (entityCard.winType == ETypeCardPoker.THU 
				|| ((entityThungSanhDraw.winType == ETypeCardPoker.THUNG || entityThungSanhDraw.winType == ETypeCardPoker.SANH) && entityCard.winType == ETypeCardPoker.DOI)
				|| (entityThungSanhDraw.winType == ETypeCardPoker.SANH_DONG_CHAT)
			){
				return 4;
			}else if (entityCard.winType == ETypeCardPoker.DOI 
				||entityThungSanhDraw.winType == ETypeCardPoker.THUNG || entityThungSanhDraw.winType == ETypeCardPoker.SANH
			) {
				return 3;
			}

		}else{
			if (entityCard.winType == ETypeCardPoker.TU_QUY) {
				return 4;
			}else if (entityCard.winType == ETypeCardPoker.XAM ) {
				return 3;
			}else if (entityCard.winType == ETypeCardPoker.THU) {
				return 2;
			}
		}
		return 1;
	}

	/// <summary>
	/// Same structure as GetScoreRoundTurn with a different table: a SANH_DONG_CHAT draw with no
	/// group gives 5 here but 4 there.
	/// </summary>
	public int GetScoreFlopTurn(){
		List<CardHandStrengthEntity> arr = new List<CardHandStrengthEntity> ();
		arr.AddRange (listCardHand);
		arr.AddRange (listComunityCard);
		CardHandWinTypeEntity entityCard = CheckGroup (arr);
		CardHandWinTypeEntity entityThungSanh = CheckThungSanh (arr, false);
		CardHandWinTypeEntity entityThungSanhDraw = CheckThungSanh (arr, true);
		if (entityCard.winType > entityThungSanh.winType) {
			DisplayWintye (entityCard);
		} else {
			DisplayWintye (entityThungSanh);
		}
		// The made CheckThungSanh result is left out of this test, so only the group and the draw
		// decide whether the hand is trash.
		bool trashHand = CheckTrashHand (entityCard) && CheckTrashHand (entityThungSanhDraw);
		if (!trashHand) {
			if (entityThungSanh.winType == ETypeCardPoker.THUNG_PHA_SANH
				|| entityThungSanh.winType == ETypeCardPoker.SANH_DONG_CHAT ) {
				return 8;
			}else if (entityCard.winType == ETypeCardPoker.CU_LU || entityCard.winType == ETypeCardPoker.TU_QUY) {
				return 7;
			}else if(entityThungSanh.winType == ETypeCardPoker.THUNG || entityThungSanh.winType == ETypeCardPoker.SANH
				||(entityThungSanhDraw.winType == ETypeCardPoker.SANH_DONG_CHAT && entityCard.winType == ETypeCardPoker.DOI)
			) {
				return 6;
			}else if (entityCard.winType == ETypeCardPoker.XAM 
				||((entityThungSanhDraw.winType == ETypeCardPoker.SANH || entityThungSanhDraw.winType == ETypeCardPoker.THUNG) && entityCard.winType == ETypeCardPoker.DOI)
				|| (entityThungSanhDraw.winType == ETypeCardPoker.SANH_DONG_CHAT)
			) {
				return 5;
			}else if (entityCard.winType == ETypeCardPoker.THU
				||entityThungSanhDraw.winType == ETypeCardPoker.THUNG || entityThungSanhDraw.winType == ETypeCardPoker.SANH
			) {
				return 4;
			}else if (entityCard.winType == ETypeCardPoker.DOI) {
				return 3;
			}

		}else{
			if (entityCard.winType == ETypeCardPoker.XAM ) {
				return 3;
			}else if (entityCard.winType == ETypeCardPoker.THU) {
				return 2;
			}
		}
		return 1;
	}

	#region determine card
	/// <summary>
	/// Maps a card id to a rank from 2 to 14 in blocks of 13: ids 1, 14, 27 and 40 give 2, and id
	/// 13 gives 14. Id 0 gives 0, which GetScorePreFlopTurn treats as no card.
	/// </summary>
	public int GetValue(int id){
		if (id == 0)
			return 0;
		int value = (id-1)%13 + 2;
		return value;
	}

	/// <summary>
	/// True when no card in arrWin is a hole card, including when arrWin is empty.
	/// </summary>
	bool CheckTrashHand(CardHandWinTypeEntity winEntity){
		foreach (CardHandStrengthEntity card in winEntity.arrWin) {
			if (card.isCardHand) {
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Groups cards by their id field and keeps input order within each list; CheckGroup passes
	/// copies whose id already holds the rank, so the grouping is by rank.
	/// </summary>
	Dictionary<int, List<CardHandStrengthEntity>> GetDuplicateValue(List<CardHandStrengthEntity> array){
		Dictionary<int,List<CardHandStrengthEntity>> dict = new Dictionary<int, List<CardHandStrengthEntity>> ();
		foreach (CardHandStrengthEntity i in array) {
			if (dict.ContainsKey (i.id)) {
				dict [i.id].Add (i);
			} else {
				List<CardHandStrengthEntity> listInt = new List<CardHandStrengthEntity> ();
				dict.Add (i.id, listInt);
				dict [i.id].Add (i);
			}
		}
		return dict;
	}

	/// <summary>
	/// True when every card's (id - 1) / 13 suit index matches the first card's; arr must hold at
	/// least one card.
	/// </summary>
	bool CheckDongChat(List<CardHandStrengthEntity> arr){
		int value = (arr[0].id - 1) / 13;
		for (int i = 1; i < arr.Count; i++) {
			if ((arr[i].id - 1) / 13 != value) {
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Finds repeated ranks on copies whose id is the rank, keeping isCardHand for CheckTrashHand;
	/// arrWin gathers every card of each rank seen at least twice. Example: ranks 9, 9, 9, 5, 5, 2,
	/// 14 give one rank of three and one of two, so the result is CU_LU with five cards in arrWin.
	/// </summary>
	CardHandWinTypeEntity CheckGroup(List<CardHandStrengthEntity> arrsCard){
		CardHandWinTypeEntity entity = new CardHandWinTypeEntity ();
		List<CardHandStrengthEntity> arrs = new List<CardHandStrengthEntity> ();
		// Stays UNKNOW_TYPE when no rank repeats, which DisplayWintye shows as empty text.
		entity.winType = ETypeCardPoker.UNKNOW_TYPE;
		foreach (CardHandStrengthEntity card in arrsCard) {
			CardHandStrengthEntity c = new CardHandStrengthEntity ();
			c.id = GetValue (card.id);
			c.isCardHand = card.isCardHand;
			arrs.Add (c);
		}
		Dictionary<int, List<CardHandStrengthEntity>> dup = GetDuplicateValue (arrs);
		int numberDoi = 0, numberXam = 0, numberTuQuy = 0;
		// The count of ranks seen 2 and 3 times decides the type after the loop; four of a kind
		// outranks them all.
		foreach (KeyValuePair<int, List<CardHandStrengthEntity>> kvp in dup) {
			if (kvp.Value.Count >= 2) {
				entity.arrWin.AddRange (kvp.Value);
			}

			if (kvp.Value.Count == 2) {
				numberDoi++;
			}
			if (kvp.Value.Count == 3) {
				numberXam++;
			}
			if (kvp.Value.Count == 4) {
				numberTuQuy++;
			}
		}
		if (numberTuQuy > 0) {
			entity.winType = ETypeCardPoker.TU_QUY;
		} else if (numberXam >= 2 || (numberXam == 1 && numberDoi >= 1)) {
			entity.winType = ETypeCardPoker.CU_LU;
		} else if (numberXam == 1) {
			entity.winType = ETypeCardPoker.XAM;
		} else if (numberDoi >= 2) {
			entity.winType = ETypeCardPoker.THU;
		} else if (numberDoi == 1) {
			entity.winType = ETypeCardPoker.DOI;
		}
		Debug.LogError ("check group ket qua:" + entity.winType);
		return entity;
	}

	/// <summary>
	/// Looks for cards sharing a suit and for runs of consecutive ranks, needing five cards, or
	/// four when checkDrawHand is true. The result starts as MAU_THAU with an empty arrWin. If a
	/// suit qualifies, with or without a run, arrWin holds that suit's cards; a qualifying run
	/// without a suit gives the run instead.
	/// </summary>
	CardHandWinTypeEntity CheckThungSanh(List<CardHandStrengthEntity> arr, bool checkDrawHand){
		CardHandWinTypeEntity entity = new CardHandWinTypeEntity ();
		List<CardHandStrengthEntity> arrWinTypeThungWin = new List<CardHandStrengthEntity>();
		List<CardHandStrengthEntity> arrWinTypeSanhWin = new List<CardHandStrengthEntity>();
		int minNumberForCheck = 5;
		if (checkDrawHand) {
			minNumberForCheck = 4;
		}
		entity.winType = ETypeCardPoker.MAU_THAU;
		// Buckets the original cards by suit index (id - 1) / 13, so arrWinTypeThungWin holds real
		// card ids, not ranks.
		Dictionary< int, List<CardHandStrengthEntity>> dictionaryWithCardType = new Dictionary<int, List<CardHandStrengthEntity>>();
		bool isThungWin = false;
		bool isFlushWin = false;
		for (int i = 0; i < arr.Count; i++) {
			int type = (arr [i].id - 1) / 13;
			if (dictionaryWithCardType.ContainsKey (type)) {
				dictionaryWithCardType [type].Add (arr [i]);
			} else {
				dictionaryWithCardType.Add (type, new List<CardHandStrengthEntity> ());
				dictionaryWithCardType [type].Add (arr [i]);
			}
		}
		foreach (KeyValuePair<int, List<CardHandStrengthEntity>> kvp in dictionaryWithCardType) {
			// A suit needs five cards, or four in draw mode, where a five-card suit also
			// qualifies.
			if (kvp.Value.Count >= 4) {
				if (checkDrawHand) {
					isThungWin = true;
					arrWinTypeThungWin.AddRange (kvp.Value);
				} else if (kvp.Value.Count >= 5) {
					isThungWin = true;
					arrWinTypeThungWin.AddRange (kvp.Value);
				}
			}
		}
		int sumFlushCheck = 0;
		List<CardHandStrengthEntity> transformArrCardHand = new List<CardHandStrengthEntity> ();
		foreach (CardHandStrengthEntity card in arr) {
			CardHandStrengthEntity c = new CardHandStrengthEntity ();
			c.id = GetValue (card.id);
			c.isCardHand = card.isCardHand;
			transformArrCardHand.Add (c);
			// The ace also counts as 1, so ace to five is a straight too.
			if (c.id == 14) {
				CardHandStrengthEntity low = new CardHandStrengthEntity ();
				low.id = 1;
				low.isCardHand = card.isCardHand;
				transformArrCardHand.Add (low);
			}
		}
		// Ascending by rank; OrderBy is stable, so cards of equal rank keep input order, with hole
		// cards first because arr lists them before board cards.
		List<CardHandStrengthEntity> sortArrCardHand = transformArrCardHand.OrderBy (o => o.id).ToList ();
		foreach (CardHandStrengthEntity card in sortArrCardHand) {
			Debug.LogError ("them quan bai:" + card.id);
		}
		// This sums the top five ranks after sorting. The total is 60 only for 10+11+12+13+14,
		// when the ranks are distinct, which is what sets isFlushWin; fewer than five cards never
		// reach it. With more than one suit, the flush suit's cards are checked again below.
		for (int i = Mathf.Max (0, sortArrCardHand.Count - 5); i < sortArrCardHand.Count; i++) {
			sumFlushCheck += sortArrCardHand [i].id;
		}
		if (sumFlushCheck == 60) {
			isFlushWin = true;
		}



		// Splits the sorted ranks, from the top down, into runs of consecutive ranks, each in
		// descending order, with cards[0] the highest run. Example: ranks 1, 2, 3, 4, 5, 9, 14
		// give runs [14], [9] and [5, 4, 3, 2, 1], so the low ace completes a five-card run.
		arrWinTypeSanhWin = new List<CardHandStrengthEntity> ();
		List<List<CardHandStrengthEntity>> cards = new List<List<CardHandStrengthEntity>> ();
		int listIndex = 0;
		// With fewer than two cards this loop never runs and cards stays empty.
		for (int i = sortArrCardHand.Count - 1; i >= 1; i--) {
			if (i == sortArrCardHand.Count - 1){
				List<CardHandStrengthEntity> listTempCard = new List<CardHandStrengthEntity> ();
				listTempCard.Add (sortArrCardHand [i]);
				cards.Add (listTempCard);
				listIndex = 0;
				Debug.LogError ("thang " + sortArrCardHand [i].id + " nay la thang dau tien " + listIndex);
			}
			// When a rank repeats, a hole card replaces the board card in the current run. This
			// lets CheckTrashHand see that the straight uses a player's card. Either way the
			// repeated card is skipped with continue, so the consecutive check is never reached for it.
			if (sortArrCardHand [i].id == sortArrCardHand [i - 1].id) {
				if (sortArrCardHand [i - 1].isCardHand) {
					cards [listIndex].Remove (sortArrCardHand [i]);
					cards [listIndex].Add (sortArrCardHand [i - 1]);
				} else {
					continue;
				}
				Debug.LogError ("trung hop r, bo qua thang" + sortArrCardHand [i - 1].id + " nay di, mang hien tai la: " + listIndex);
				continue;
			}
			if (sortArrCardHand [i].id - 1 == sortArrCardHand [i - 1].id) {
				cards [listIndex].Add (sortArrCardHand [i - 1]);
				Debug.LogError ("thang nay dung da add " + sortArrCardHand [i - 1].id + " vao mang so: " +listIndex);
			} else {
				List<CardHandStrengthEntity> listTempCard = new List<CardHandStrengthEntity> ();
				listTempCard.Add (sortArrCardHand [i - 1]);
				cards.Add (listTempCard);
				listIndex++;
				Debug.LogError ("thang " + sortArrCardHand [i - 1].id + " nay deo dung da tao them mang so: " +listIndex);
			}
		}
		// Takes the first qualifying run, which is the highest. In draw mode two neighbouring runs
		// also qualify when one rank is missing between them and together they hold four cards:
		// runs [9, 8] and [6, 5] pass, since 8 - 2 = 6.
		for (int i = 0; i < cards.Count; i++) {
			if (checkDrawHand) {
				if (cards[i].Count >= 4) {
					arrWinTypeSanhWin.AddRange (cards[i]);
					break;
				} else {
					if (i < cards.Count - 1) {
						if (cards[i].Last ().id - 2 == cards[i+1].First().id) {
							if (cards[i].Count + cards[i+1].Count >= 4) {
								arrWinTypeSanhWin.AddRange (cards[i + 1]);
								arrWinTypeSanhWin.AddRange (cards[i]);
								break;
							}
						}
					}
				}
			} else {
				//check chan
				if (cards[i].Count >= 5) {
					arrWinTypeSanhWin.AddRange (cards[i]);
					break;
				}
			}
		}
		// Drops cards from the end of the list, keeping at most five, or four in draw mode.
		if (arrWinTypeSanhWin.Count > 4) {
			if (!checkDrawHand) {
				for (int i = arrWinTypeSanhWin.Count; i > 5; i--) {
					arrWinTypeSanhWin.RemoveAt (i - 1);
				}
			} else {
				for (int i = arrWinTypeSanhWin.Count; i > 4; i--) {
					arrWinTypeSanhWin.RemoveAt (i - 1);
				}
			}
		}
		// A straight flush needs its run, and a royal flush its ten to ace, in the flush suit, so
		// the flush suit's cards are checked alone. A flush outranks a plain straight either way.
		if (isThungWin && arrWinTypeThungWin.Count < arr.Count) {
			// The recursive call gets cards of a single suit, so inside it
			// arrWinTypeThungWin.Count equals arr.Count and it recurses no further.
			ETypeCardPoker typeDongChat = CheckThungSanh (arrWinTypeThungWin, checkDrawHand).winType;
			isFlushWin = typeDongChat == ETypeCardPoker.THUNG_PHA_SANH;
			// Compares by enum order, so any result below SANH_DONG_CHAT means the suit's own
			// cards hold no qualifying run, and the run list is cleared to leave THUNG.
			if (typeDongChat < ETypeCardPoker.SANH_DONG_CHAT) {
				arrWinTypeSanhWin.Clear ();
			}
		}
		// A suit and a run together give THUNG_PHA_SANH when isFlushWin holds and SANH_DONG_CHAT
		// otherwise; arrWin is then the whole suit, not the run.
		if (isThungWin && arrWinTypeSanhWin.Count >= minNumberForCheck) {
			if (isFlushWin) {
				entity.winType = ETypeCardPoker.THUNG_PHA_SANH;
			} else {
				entity.winType = ETypeCardPoker.SANH_DONG_CHAT;
			}
			entity.arrWin = arrWinTypeThungWin;
		}
		else if (isThungWin) {
			entity.winType = ETypeCardPoker.THUNG;
			entity.arrWin = arrWinTypeThungWin;
		}
		else if (arrWinTypeSanhWin.Count >= minNumberForCheck) {
			entity.winType = ETypeCardPoker.SANH;
			entity.arrWin = arrWinTypeSanhWin;
		}
		if (checkDrawHand) {
			Debug.LogError ("check draw thung sanh ket qua:" + entity.winType);
		} else {
			Debug.LogError ("check thung sanh ket qua:" + entity.winType);
		}
		Debug.LogError ("mang bai win la: ");
		foreach (CardHandStrengthEntity card in entity.arrWin) {
			Debug.LogError (card.id);
		}
		return entity;
		
	}
	#endregion

	/// <summary>
	/// Sets the label to the localized text for the type; any value without a case here leaves the
	/// text as it was.
	/// </summary>
	public void DisplayWintye(CardHandWinTypeEntity entity){
		switch (entity.winType) {
		case ETypeCardPoker.UNKNOW_TYPE:
			handStrengthTxt.text = string.Empty;
			break;
		case ETypeCardPoker.MAU_THAU:
			handStrengthTxt.text = AppConfig.ClientConfig.Language.GetText("poker_mauthau");
			break;
		case ETypeCardPoker.DOI:
			handStrengthTxt.text = AppConfig.ClientConfig.Language.GetText("poker_doi");
			break;
		case ETypeCardPoker.THU:
			handStrengthTxt.text = AppConfig.ClientConfig.Language.GetText("poker_thu");
			break;
		case ETypeCardPoker.XAM:
			handStrengthTxt.text = AppConfig.ClientConfig.Language.GetText("poker_xam");
			break;
		case ETypeCardPoker.SANH:
			handStrengthTxt.text = AppConfig.ClientConfig.Language.GetText("poker_sanh");
			break;
		case ETypeCardPoker.THUNG:
			handStrengthTxt.text = AppConfig.ClientConfig.Language.GetText("poker_thung");
			break;
		case ETypeCardPoker.CU_LU:
			handStrengthTxt.text = AppConfig.ClientConfig.Language.GetText("poker_cu_lu");
			break;
		case ETypeCardPoker.TU_QUY:
			handStrengthTxt.text = AppConfig.ClientConfig.Language.GetText("poker_tu_quy");
			break;
		case ETypeCardPoker.SANH_DONG_CHAT:
			handStrengthTxt.text = AppConfig.ClientConfig.Language.GetText("poker_sanh_dong_chat");
			break;
		case ETypeCardPoker.THUNG_PHA_SANH:
			handStrengthTxt.text = AppConfig.ClientConfig.Language.GetText("poker_thung_pha_sanh");
			break;
		}
	}

	/// <summary>
	/// Uses the enum's integer value as the target score.
	/// </summary>
	public void ChangeSlider(CardHandWinTypeEntity e){
		int score = (int)e.winType;
		StartCoroutine (IEhandStrengthSmooth (score));
	}

	public void ChangeSlider(int score){
		StartCoroutine (IEhandStrengthSmooth (score));
	}

	/// <summary>
	/// Moves the slider toward value in ten equal steps 0.02 seconds apart; from 2 to 7 each step
	/// adds 0.5. Steps are added to the slider's current value, not assigned, so any other change
	/// made meanwhile shifts the end point.
	/// </summary>
	IEnumerator IEhandStrengthSmooth(float value){
		float currValue = handStrengthLevel.value;
		float percent = Mathf.Abs (value - currValue)/10;
		if (value < currValue) {
			for (int i = 0; i < 10; i++) {
				handStrengthLevel.value -= percent;
				yield return new WaitForSeconds (0.02f);
			}
		} else {
			for (int i = 0; i < 10; i++) {
				handStrengthLevel.value += percent;
				yield return new WaitForSeconds (0.02f);
			}
		}
	}

	/// <summary>
	/// Colours by the slider's value at call time: up to 2 red, above 2 up to 5 orange, above 5
	/// green. A call during the animation reads a partial value.
	/// </summary>
	public void ChangeIconSlider(){
		float value = handStrengthLevel.value;
		if (value <= 2) {
			sliderSprite.sprite = redLine;
		} else if (value > 2 && value <= 5) {
			sliderSprite.sprite = orangeLine;
		} else if (value > 5) {
			sliderSprite.sprite = greenLine;
		}
	}
}

/// <summary>
/// id is a card id from AddCardHand or AddComunityCard, but in the copies made by CheckGroup and
/// CheckThungSanh it holds a rank from 1 to 14; isCardHand marks a hole card.
/// </summary>
public class CardHandStrengthEntity{
	public int id;
	public bool isCardHand;
}

/// <summary>
/// A type plus the cards that produced it; arrWin starts empty so CheckTrashHand can always iterate
/// it, and CheckThungSanh may replace it with another list.
/// </summary>
public class CardHandWinTypeEntity{
	public ETypeCardPoker winType;
	public List<CardHandStrengthEntity> arrWin = new List<CardHandStrengthEntity>();
}
