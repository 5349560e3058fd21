/*
 * Runs a three-reel slot game. The player sets a bet within their credit and the configured
 * maximum. A pull picks all three symbols up front and sends one to each reel, and onSpinComplete
 * scores them, updates and saves credit, reports the game and shows a timed win, jackpot or loss
 * display. The static spinning flag blocks new pulls and sound toggling until an Invoke-scheduled
 * callback clears it. A jackpot uses up a ticket once its animation ends.
 */
using UnityEngine;
using System.Collections;
using System;

public class GameController : MonoBehaviour
{
	public TextMesh guiTextBet;
	public TextMesh guiTextCredit;
	public GameObject[] slots;

	public GameObject jackpotComponent;
	public GameObject jackpotLabelComponent;
	public GameObject winComponent;
	public TextMesh winValueLabel;
	public GameObject lostComponent;
	public TextMesh lostValueLabel;
	public UserController userController;

	public AudioClip	audioClipSpin;
	public AudioClip  audioClipLost;
	public AudioClip  audioClipWin;
	public AudioClip  audioClipJackPot;
	private AudioSource audioSourceSpin;
	private AudioSource audioSourceLost;
	private AudioSource audioSourceWin;
	private AudioSource audioSourceJackPot;

	private Options options;
	public User user;

	/// <summary>
	/// Static, so every instance shares it; it stays true from a pull until onCompleteWinAnimation
	/// or onCompleteLostAnimation runs.
	/// </summary>
	public static bool spinning = false;
	private bool isJackPot;

	private int bet = BET_INC_COUNT;
	public static int BET_INC_COUNT = 1;
	public static int BET_MAX = 50;
	private SlotItemType[] slotTypes = new SlotItemType[3];

	/// <summary>
	/// These feed getWinRatio; winCount starts at 1 and grows by 2 per paid win, so after 4 games
	/// with one win the ratio is 100 × 3 / 4 = 75.
	/// </summary>
	private int gameCount = 0;
	private int winCount = 1;

	private bool lastGameWin = false;

	public void Awake()
	{
		Screen.sleepTimeout = SleepTimeout.NeverSleep;

		// Spin and jackpot sounds loop until stopped explicitly, while win and loss sounds play
		// once.
		audioSourceWin = AudioManager.addAudio( gameObject, audioClipWin, false, false, 1f );
		audioSourceLost = AudioManager.addAudio( gameObject, audioClipLost, false, false, 1f );
		audioSourceSpin = AudioManager.addAudio( gameObject, audioClipSpin, true, false, 1f );
		audioSourceJackPot = AudioManager.addAudio( gameObject, audioClipJackPot, true, false, 1f );
		reload();
	}

	public void reloadOptions(){
		options = OptionsUtil.getOptions();

		BET_MAX = options.maxBet;
	}

	/// <summary>
	/// Clamps in this order: negative credit gives 0, then the cap BET_MAX, then the credit; with
	/// credit 30, bet 50 and a cap of 40, bet ends at 30.
	/// </summary>
	public void reload(){
		reloadOptions ();

		user = UserUtil.getUser();

		if (user.credit < 0)
			bet = 0;
		
		if (bet > BET_MAX)
			bet = BET_MAX;

		if (bet > user.credit)
			bet = user.credit;
		
		updateBetTexts();	
	}

	/// <summary>
	/// Bet changes are refused only during a jackpot spin, so a normal spin can still have its bet
	/// changed, and onSpinComplete pays on the bet current when it runs.
	/// </summary>
	public void onClickMinusBet(){
		if (spinning && isJackPot)
			return;

		if (bet - BET_INC_COUNT > 0) {
			bet -= BET_INC_COUNT;
			updateBetTexts ();
		}
	}

	public void onClickPlusBet(){
		if (spinning && isJackPot)
			return;

		if (bet + BET_INC_COUNT <= user.credit && bet + BET_INC_COUNT <= BET_MAX) {
			bet += BET_INC_COUNT;
			updateBetTexts ();
		}
	}

	public void onClickProfile(){
		if (spinning && isJackPot)
			return;

		userController.showProfile ();
	}

	public void onClickSound(){	
		if (spinning) 
			return;	

		options.sound = (!options.sound);
		OptionsUtil.saveOptions ( options );		
	}

	/// <summary>
	/// Before any game this returns a random integer from 20 to 24, because the int overload of
	/// Random.Range excludes 25, which is under the 25 threshold in onClickSlotKol.
	/// </summary>
	public float getWinRatio(){
		if (gameCount == 0)
			return Mathf.RoundToInt (UnityEngine.Random.Range ( 20, 25 ));

		return 100f * ((float)winCount/gameCount);
	}

	/// <summary>
	/// With the int overload rand is 0 to 9, so this returns false right after a won game and true
	/// after any other.
	/// </summary>
	public bool checkLastGame(){
		if (lastGameWin) {
			int rand = Mathf.RoundToInt (UnityEngine.Random.Range (0, 10));		
			return rand > 80;
		}

		return true;
	}

	public void onClickSlotKol(){	
		if (spinning) 
			return;
		
		if (bet <= 0) {
			userController.showMessage ( LanguageUtil.getText("label.bet.zero"));			
			return;
		}

		stopSoundAnimation ();

		spinning = true;
		AudioManager.stopAudio (audioSourceLost);
		AudioManager.stopAudio (audioSourceWin);
		AudioManager.playAudio (audioSourceSpin);

		// The first branch draws freely and may pay; it is taken when the user holds tickets, or
		// when the win ratio is under 25 and the previous game was not won.
		if (user.getTicketCount () > 0 || (getWinRatio () < 25f && checkLastGame())) {
			// With tickets, a 1-in-3 draw (values 0 to 2) forces three slotItem7, the jackpot.
			if (user.getTicketCount () > 0 && Mathf.RoundToInt (UnityEngine.Random.Range (0, 3)) == 0) {
				slotTypes [0] = SlotItemType.slotItem7;
				slotTypes [1] = SlotItemType.slotItem7;
				slotTypes [2] = SlotItemType.slotItem7;
			} else {
				for (int i = 0; i < 3; i++) {
					int ran = Mathf.RoundToInt (UnityEngine.Random.Range (0, 8));

					SlotItemType type = SlotItemType.slotItem1;
					if (ran == 1)
						type = SlotItemType.slotItem2;
					else if (ran == 2)
						type = SlotItemType.slotItem3;
					else if (ran == 3)
						type = SlotItemType.slotItem4;
					else if (ran == 4)
						type = SlotItemType.slotItem5;
					else if (ran == 5)
						type = SlotItemType.slotItem6;
					else if (ran == 6)
						type = SlotItemType.slotItem7;
					else if (ran == 7)
						type = SlotItemType.slotItem8;

					slotTypes [i] = type;
				}

				// A free draw may not produce the jackpot, so one reel of a triple slotItem7
				// becomes slotItem3.
				if (slotTypes [0] == SlotItemType.slotItem7 && slotTypes [0] == slotTypes [1] && slotTypes [1] == slotTypes [2]) {
					slotTypes [Mathf.RoundToInt (UnityEngine.Random.Range (0, 3))] = SlotItemType.slotItem3;
				}
			}
		} else {
			// Otherwise three distinct symbols are taken from seven, leaving out slotItem2; the
			// only paying result left is three different bars (slotItem4, 5 and 6), which pays 3 ×
			// bet.
			ArrayList types = new ArrayList ();
			types.Add (SlotItemType.slotItem1);
			types.Add (SlotItemType.slotItem3);
			types.Add (SlotItemType.slotItem4);
			types.Add (SlotItemType.slotItem5);
			types.Add (SlotItemType.slotItem6);
			types.Add (SlotItemType.slotItem7);
			types.Add (SlotItemType.slotItem8);

			for (int i = 0; i < 3; i++) {
				// The index range shrinks with the list (7, 6, then 5 entries) and each pick is
				// removed, so no symbol repeats.
				int mut = Mathf.RoundToInt (UnityEngine.Random.Range (0, 7 - i));

				slotTypes [i] = (SlotItemType)types [mut];
				types.RemoveAt (mut);
			}
		}

		// The outcome is fixed here; onSpinComplete scores slotTypes and reads nothing back from
		// the reels.
		for (int i = 0; i < 3; i++) {
			GameObject slotComponent = slots [i];
			slotComponent.SendMessage ("spin", slotTypes [i]);
		}
	}

	/// <summary>
	/// Maps each symbol to a fixed label for the debug log and the game record sent by
	/// ServicesUtil.addGame; any other value keeps the enum name.
	/// </summary>
	public string getSlotItemName(SlotItemType type){
		string text = type.ToString ();
		switch (type) {
		case SlotItemType.slotItem1:
			text = "karpuz";
			break;
		case SlotItemType.slotItem2:
			text = "kiraz";
			break;
		case SlotItemType.slotItem3:
			text = "tac";
			break;					
		case SlotItemType.slotItem4:
			text = "bar1";
			break;					
		case SlotItemType.slotItem5:
			text = "bar2";
			break;					
		case SlotItemType.slotItem6:
			text = "bar3";
			break;					
		case SlotItemType.slotItem7:
			text = "merit";
			break;		
		case SlotItemType.slotItem8:
			text = "yonca";
			break;
		}

		return text;
	}

	public void  onSpinComplete(){
		AudioManager.stopAudio (audioSourceSpin);

		int winCredit = 0;
		isJackPot = false;

		Debug.Log (getSlotItemName(slotTypes [0]) + "|" + getSlotItemName(slotTypes [1])+ "|" + getSlotItemName(slotTypes [2]));

		// Checks run top to bottom and the first match wins, so three slotItem2 pays 150 × bet
		// before the pair rules; a jackpot leaves winCredit at 0 and only sets isJackPot.
		if (slotTypes [0] == SlotItemType.slotItem7 && slotTypes [0] == slotTypes [1] && slotTypes [0] == slotTypes [2]) { // 3 merit
			isJackPot = true;
		} else if (slotTypes [0] == SlotItemType.slotItem3 && slotTypes [0] == slotTypes [1] && slotTypes [0] == slotTypes [2]) { // 3 tac
			winCredit = 1000 * bet;
		} else if (slotTypes [0] == SlotItemType.slotItem1 && slotTypes [0] == slotTypes [1] && slotTypes [0] == slotTypes [2]) { // 3 karpuz
			winCredit = 250 * bet;
		} else if (slotTypes [0] == SlotItemType.slotItem2 && slotTypes [0] == slotTypes [1] && slotTypes [0] == slotTypes [2]) { // 3 kiraz
			winCredit = 150 * bet;
		} else if (slotTypes [0] == SlotItemType.slotItem6 && slotTypes [0] == slotTypes [1] && slotTypes [0] == slotTypes [2]) { // 3 bar
			winCredit = 100 * bet;
		} else if (slotTypes [0] == SlotItemType.slotItem5 && slotTypes [0] == slotTypes [1] && slotTypes [0] == slotTypes [2]) { // 3 bar
			winCredit = 50 * bet;
		} else if (slotTypes [0] == SlotItemType.slotItem4 && slotTypes [0] == slotTypes [1] && slotTypes [0] == slotTypes [2]) { // 3 bar
			winCredit = 20 * bet;								
		} else if ((slotTypes [0] == SlotItemType.slotItem2 && slotTypes [1] == slotTypes [2]) ||
			(slotTypes [1] == SlotItemType.slotItem2 && slotTypes [0] == slotTypes [2]) ||
			(slotTypes [2] == SlotItemType.slotItem2 && slotTypes [0] == slotTypes [1])) {
			winCredit = 10 * bet;
		} else if ((slotTypes [0] == SlotItemType.slotItem2 && (slotTypes [0] == slotTypes [1] || slotTypes [0] == slotTypes [2])) ||
			(slotTypes [1] == SlotItemType.slotItem2 && (slotTypes [1] == slotTypes [0] || slotTypes [1] == slotTypes [2])) ||
			(slotTypes [2] == SlotItemType.slotItem2 && (slotTypes [2] == slotTypes [0] || slotTypes [2] == slotTypes [1]))) {
			winCredit = 4 * bet;
		} else if (isAnyBar (slotTypes [0]) &&isAnyBar (slotTypes [1]) &&isAnyBar (slotTypes [2])) {
			winCredit = 3 * bet;
		} else if (slotTypes [0] == SlotItemType.slotItem2 || slotTypes [1] == SlotItemType.slotItem2 || slotTypes [2] == SlotItemType.slotItem2) {
			winCredit = 2 * bet;
		} else {
			winCredit = -bet;
		}

		user.credit += winCredit;
		UserUtil.saveUser (user);

		StartCoroutine (ServicesUtil.updateUser (user, null));

		// Bet is cut to what the remaining credit allows; at credit 0 the next pull is refused
		// with the zero-bet message.
		if (user.credit < 1)
			bet = 0;

		if (bet > user.credit)
			bet = user.credit;
		
		StartCoroutine (ServicesUtil.addGame (user, bet, getSlotItemName(slotTypes [0]) + "|" + getSlotItemName(slotTypes [1]) + "|" + getSlotItemName(slotTypes [2]), winCredit, userController));			

		updateBetTexts ();

		// A jackpot shows its own label for 2.5 s, and winValueLabel still receives winCredit,
		// which is 0 for a jackpot.
		if (winCredit > 0 || isJackPot) {
			float time = 1.5f;
			if (isJackPot) {
				time = 2.5f;
				AudioManager.playAudio (audioSourceJackPot);
				jackpotComponent.SetActive (true);
			} else
				AudioManager.playAudio (audioSourceWin);

			winValueLabel.text = winCredit + "";
			winComponent.SetActive (!isJackPot);
			jackpotLabelComponent.SetActive (isJackPot);
			
			Invoke ("onCompleteWinAnimation", time);
		} else {
			AudioManager.playAudio (audioSourceLost);
			lostValueLabel.text = winCredit + "";
			lostComponent.SetActive (true);
			Invoke ("onCompleteLostAnimation", 1f);
		}

		// A jackpot has winCredit 0, so it adds nothing to winCount and leaves lastGameWin false.
		if (winCredit > 0)
			winCount += 2;

		lastGameWin = winCredit > 0;
		gameCount++;

		userController.setUID ();
	}

	private bool isAnyBar(SlotItemType type){
		return type == SlotItemType.slotItem4 || type == SlotItemType.slotItem5 || type == SlotItemType.slotItem6;
	}

	private void stopSoundAnimation(){
		AudioManager.stopAudio (audioSourceJackPot);
		AudioManager.stopAudio (audioSourceWin);
		AudioManager.stopAudio (audioSourceLost);

		jackpotComponent.SetActive (false);
		winComponent.SetActive (false);
		lostComponent.SetActive (false);
		jackpotLabelComponent.SetActive (false);
	}

	/// <summary>
	/// Clears spinning and resets sounds and panels. After a jackpot it deactivates the first valid
	/// unwon ticket, saves the user locally, reports the ticket through ServicesUtil.useTicket and
	/// shows it; with no such ticket nothing more happens.
	/// </summary>
	private void onCompleteWinAnimation(){
		spinning = false;

		stopSoundAnimation ();

		if (isJackPot) {
			isJackPot = false;		
			Ticket t = user.getFirstValidNotWonTicket ();
			if (t != null) {
				t.isActive = false;
				UserUtil.saveUser (user);
				StartCoroutine (ServicesUtil.useTicket ( user, t, userController));
				showTicket (t);
			}
		}
	}

	/// <summary>
	/// Does the same reset as stopSoundAnimation, except that jackpotLabelComponent is left as it
	/// is.
	/// </summary>
	private void onCompleteLostAnimation(){
		spinning = false;

		AudioManager.stopAudio (audioSourceJackPot);
		AudioManager.stopAudio (audioSourceWin);
		AudioManager.stopAudio (audioSourceLost);
	
		jackpotComponent.SetActive (false);
		winComponent.SetActive (false);
		lostComponent.SetActive (false);
	}

	private void showTicket(Ticket ticket){
		userController.showTicket (ticket);
	}

	private void updateBetTexts(){
		guiTextBet.text = bet + "";
		guiTextCredit.text = user.credit + "";
	}
}
