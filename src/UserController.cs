/*
 * Drives the account screens: registration, login, profile editing, the pay table and the
 * won-ticket list, each shown as a panel under userForms. Network work runs as ServicesUtil
 * coroutines handed this component, and the on... methods take their results, store the user
 * through UserUtil and reload the gameController. The user field holds the current user, and
 * modalType records which modal is open so Escape can close it or, with none open, offer to quit.
 * The static userController points at the live instance from Awake on.
 */
using System;
using UnityEngine;
using System.Collections;

public class UserController : MonoBehaviour
{
	public GameObject userForms;
	public GameObject bgComponent;
	public GameObject registerForm;
	public GameObject loginForm;
	public GameObject ticketForm;
	public GameObject payTableForm;
	public GameObject profileForm;
	public GameObject ticketsForm;

	public TicketRow[] ticketRows;

	public UITools uiTools;

	public GameController gameController;

	public InputText regName;
	public InputText regSurname;
	public InputText regEmail;
	public InputText regPhone;
	public InputText regBirthdate;
	public InputText regPassword;
	public InputText regRePassword;
	public CheckBox regAgreement;
	public CheckBox regLangEN;
	public CheckBox regLangTR;

	public InputText loginEmail;
	public InputText loginPassword;

	public TextMesh ticketWinLabel;
	public TextMesh ticketNameLabel;
	public TextMesh ticketNoLabel;
	public TextMesh ticketDearNameLabel;

	public TextMesh profileName;
	public TextMesh profileSurname;
	public TextMesh profileEmail;
	public TextMesh profilePhone;
	public TextMesh profileBirthdate;
	public InputText profilePassword;
	public InputText profileRePassword;
	public CheckBox profileLangEN;
	public CheckBox profileLangTR;

	/// <summary>
	/// Current user, loaded in Awake and replaced by the user returned to each successful callback.
	/// </summary>
	private User user;
	/// <summary>
	/// 0 means no modal; showTicket sets 1, onClickPayTable 2, showProfile 3 and onClickTickets 4,
	/// and each matching OK handler resets it to 0.
	/// </summary>
	private int modalType = 0;
	public static UserController userController;

	public void Awake(){
		userController = this; 
		// The parameter request is started before user is assigned on the next line, so it
		// receives the field's current value.
		StartCoroutine( ServicesUtil.getParameterList(user, this));
			
		user = UserUtil.getUser();

		// A new user goes straight to registration; a returning user gets a background profile
		// update, a UID sync and a ticket fetch. The "ready" pref is set and saved in both cases.
		if (user.isNew) {
			openRegister ();
		} else {	
			StartCoroutine (ServicesUtil.updateUser (user, null));
			setUID ();	
			StartCoroutine (ServicesUtil.getTickets (user, this));
		}
		
		PlayerPrefs.SetInt("ready", 1);
		PlayerPrefs.Save();	

		Debug.Log ("Unity ready oley");
	}

	public void Update (){
		// Escape does nothing while the on-screen keyboard or a loader is showing; an open message
		// is dismissed first, and the same press then also closes the current modal or opens the
		// quit dialog.
		if (Input.GetKeyDown (KeyCode.Escape) && !InputText.isKeyboardOpened) {
			if (uiTools.hasLoaderOnScreen)
				return;

			if (uiTools.hasMessageOnScreen)
				uiTools.onClickOK ();

			if (modalType > 0) { // modal windows
				if (modalType == 1)
					onClickTicketOK ();
				else if (modalType == 2)
					onClickPayTableOK ();
				else if (modalType == 3)
					onClickProfileOK ();
				else if (modalType == 4)
					onClicTicketsOK ();
			} else {
				uiTools.showAppQuitWin();
			}
		}
	}

	/// <summary>
	/// Reads the stored user, not the field, and sends the device UID only when one exists and
	/// differs from it, e.g. stored uid A and device uid B starts a call, equal values do not.
	/// </summary>
	public void setUID(){
		string guid = UIDUtil.getUID ();
		User user = UserUtil.getUser ();
	
		if (!string.IsNullOrEmpty(guid) && guid != user.uid) {			
			StartCoroutine (ServicesUtil.setUID (user, guid, null));
		}
	}

	/// <summary>
	/// Wipes stored user, options and UID data, closes the profile modal and reopens a blank
	/// registration form.
	/// </summary>
	public void onClickLogout(){
		UserUtil.clearData ();
		OptionsUtil.clearData ();
		UIDUtil.clearData ();

		onClickProfileOK ();
		openRegister ();
	}

	public void onClickConfirm(){
		// On any platform other than Android the typed values are replaced with fixed test data
		// and an email prefix from 0 to 9999, so those values are what gets validated and sent.
		if (Application.platform != RuntimePlatform.Android) {
			regName.text = "Test";
			regSurname.text = "Player";
			regEmail.text = UnityEngine.Random.Range(0,10000) + "tester@mail.example";
			regPhone.text = "5550000000";
			regBirthdate.text = "01.01.1990";
			regPassword.text = "test1234";
			regRePassword.text = "test1234";
		}
	
		// The match check runs only when either password box has text; after it, checks stop at
		// the first failure and show one localized message key.
		if (!string.IsNullOrEmpty ( regPassword.text ) || !string.IsNullOrEmpty ( regRePassword.text ) ) { 
			if (regRePassword.text != regPassword.text ) {
				uiTools.showMessage ( "msg.password.match.error");
				return;				
			}
		}		
				
		if (string.IsNullOrEmpty (regName.text)) {
			uiTools.showMessage ("msg.fill.blank.fields");
			return;
		}
		if (string.IsNullOrEmpty (regSurname.text)) {
			uiTools.showMessage ("msg.fill.blank.fields");
			return;
		}

		if (!TextUtils.IsValidEmail (regEmail.text)) {
			uiTools.showMessage ("msg.email.not.valid");
			return;
		}

		if (string.IsNullOrEmpty (regPhone.text)) {
			uiTools.showMessage ("msg.fill.blank.fields");
            return;
		}
		if (string.IsNullOrEmpty (regPassword.text)) {
			uiTools.showMessage ("msg.fill.blank.fields");
			return;
		}

		// Minimum length is 4, so "abc" is rejected and "abcd" passes.
		if (regPassword.text.Length < 4) {
			uiTools.showMessage ("msg.password.min.char");
			return;
		}
	
		// An empty result is treated as an invalid date; the converted value, not the typed text,
		// is what register receives.
		string regBirthdateFormat = TextUtils.getBirthdateFormat (regBirthdate.text);

		if (string.IsNullOrEmpty (regBirthdateFormat)) {
			uiTools.showMessage ( "msg.date.not.valid");
			return;
		}	

		// Registration proceeds only with the agreement checked; language is "en" unless the EN
		// box is unchecked.
		if (regAgreement.check) {
			string lang = "en";
			if (!regLangEN.check)
				lang = "tr";

			uiTools.showLoader ("msg.registering");

			StartCoroutine (ServicesUtil.register (regName.text, regSurname.text, regEmail.text, regPhone.text, regPassword.text,  regBirthdateFormat, lang, this));
		} else {
			uiTools.showMessage ( "msg.check.agreement");
		}
	}

	public void onClickLogin(){
		// Off Android the login fields are overwritten with fixed test credentials before
		// validation.
		if (Application.platform != RuntimePlatform.Android) {
			loginEmail.text = "tester@mail.example";
			loginPassword.text = "test1234";
		}

		if (!TextUtils.IsValidEmail (loginEmail.text)) {
			uiTools.showMessage ("msg.email.not.valid");
			return;
		}

		if (string.IsNullOrEmpty (loginPassword.text)) {
			uiTools.showMessage ("msg.fill.blank.fields");
			return;
		}
			
		uiTools.showLoader ("msg.logging.in");

		StartCoroutine (ServicesUtil.login (loginEmail.text, loginPassword.text, this));
	}

	/// <summary>
	/// A null user leaves the login form open with a message. On success the user is saved as not
	/// new before setUID runs, because setUID reads the saved user rather than this field; then
	/// language, game, UID and tickets are refreshed.
	/// </summary>
	public void onLoginResult(User user){
		uiTools.hideLoader ();

		if (user == null)
			uiTools.showMessage ( "msg.check.fields");
		else {
			user.isNew = false;

			UserUtil.saveUser (user);
			this.user = user;			
			
			registerForm.SetActive(false);
			loginForm.SetActive(false);
			userForms.SetActive(false);
	
			LanguageUtil.loadLanguage();
			gameController.reload();
			setUID();
					
			StartCoroutine( ServicesUtil.getTickets(user, this) );
		}
	}

	/// <summary>
	/// Names come from the user field, so a user must already be loaded.
	/// </summary>
	public void showTicket(Ticket ticket){
		modalType = 1;
		userForms.SetActive(true);
		ticketForm.SetActive(true);

		ticketWinLabel.text = ticket.value + "";
		ticketNameLabel.text = user.getFullName();
		ticketNoLabel.text = LanguageUtil.getText ( "msg.no") + " " + ticket.no;
		ticketDearNameLabel.text = LanguageUtil.getText ( "msg.dear") + " " + user.getFullName();
	}

	public void onClickTicketOK(){
		modalType = 0;
		userForms.SetActive(false);
		ticketForm.SetActive(false);
	}

	public void openLogin(){
		userForms.SetActive (true);
		registerForm.SetActive (false);
		loginForm.SetActive (true);	

		loginEmail.setText (string.Empty);
		loginPassword.setText (string.Empty);
	}

	/// <summary>
	/// Every registration field is cleared, with English preselected.
	/// </summary>
	public void openRegister(){
		userForms.SetActive (true);
		registerForm.SetActive (true);
		loginForm.SetActive (false);

		regName.setText (string.Empty);
		regSurname.setText (string.Empty);			
		regEmail.setText (string.Empty);
		regPhone.setText (string.Empty);
		regPassword.setText (string.Empty);
		regRePassword.setText (string.Empty);
		regAgreement.setCheck (false);
		regBirthdate.setText(string.Empty);
		regLangEN.setCheck(true);
		regLangTR.setCheck(false);
	}

	public void onClickPayTable () {	
		modalType = 2;
		userForms.SetActive(true);
		// The background is hidden while the pay table shows and restored by onClickPayTableOK.
		bgComponent.SetActive(false);
		payTableForm.SetActive(true);
	}

	public void onClickPayTableOK () {
		modalType = 0;
		userForms.SetActive(false);
		bgComponent.SetActive(true);
		payTableForm.SetActive(false);
	}
	
	public void showProfile () {
		modalType = 3;
		userForms.SetActive(true);
		profileForm.SetActive (true);

		// Fills the form from the stored user; any lang other than "tr" shows as English.
		User user = UserUtil.getUser ();
		profileName.text = user.name;
		profileSurname.text = user.surname;
		profileEmail.text = user.email;
		profilePhone.text = user.phone;
		profileBirthdate.text = user.birthdate;
		profilePassword.setText (user.password);
		profileRePassword.setText (user.password);
		profileLangEN.setCheck ( user.lang != "tr");
		profileLangTR.setCheck ( user.lang == "tr");
	}

	public void onClickSaveProfile () {

		// Off Android both password boxes are emptied, so the saved password is kept.
		if (Application.platform != RuntimePlatform.Android) {
			profilePassword.text = string.Empty;
			profileRePassword.text = string.Empty;
		}

		if (!string.IsNullOrEmpty ( profilePassword.text ) || !string.IsNullOrEmpty ( profileRePassword.text ) ) { 
			if ( profilePassword.text != profileRePassword.text ) {
				uiTools.showMessage ( "msg.password.match.error" );
				return;				
			}
		}

		if (string.IsNullOrEmpty (profileBirthdate.text)) {
			uiTools.showMessage ("msg.date.not.valid");
			return;
		}			

		if (string.IsNullOrEmpty (profileName.text)) {
			uiTools.showMessage ("msg.fill.blank.fields");
			return;
		}
		if (string.IsNullOrEmpty (profileSurname.text)) {
			uiTools.showMessage ("msg.fill.blank.fields");
			return;
		}
		if (string.IsNullOrEmpty (profilePhone.text)) {
			uiTools.showMessage ("msg.fill.blank.fields");
			return;
		}

		// The length rule applies only when both boxes have text, e.g. "ab" in both is rejected
		// while two empty boxes skip it.
		if ( (!string.IsNullOrEmpty (profilePassword.text) && !string.IsNullOrEmpty (profileRePassword.text)) &&  profilePassword.text.Length < 4 ) {
			uiTools.showMessage ( "msg.password.min.char");
			return;
		}

		// Edits go into the in-memory user, which is saved locally and the language event fired
		// before the server update; the password changes only when one was typed.
		user.birthdate = profileBirthdate.text;
		user.name = profileName.text;
		user.surname = profileSurname.text;
		user.phone = profilePhone.text;
		if (!string.IsNullOrEmpty (profilePassword.text))
			user.password = profilePassword.text;
		if (profileLangEN.check)
			user.lang = "en";
		else
			user.lang = "tr";

		UserUtil.saveUser (user);
		LanguageUtil.languageChange.Invoke ();

		uiTools.showLoader ( "msg.saving");
		// onCompleteUpdateUser later hides this loader.
		StartCoroutine (ServicesUtil.updateUser ( user, this));
	}

	public void onClickProfileOK () {
		modalType = 0;
		userForms.SetActive(false);
		profileForm.SetActive (false);
	}

	/// <summary>
	/// Null means nothing to use; otherwise one useTicket coroutine starts per ticket in the list.
	/// </summary>
	public void useOldTickets(ArrayList usedTickets){
		if (usedTickets != null) {
			for (int i = 0; i < usedTickets.Count; i++) {
				Ticket t = (Ticket)usedTickets [i];
				StartCoroutine (ServicesUtil.useTicket (user, t, this));
			}
		}
	}

	/// <summary>
	/// A null user shows an error; otherwise UserUtil.updateUser returns tickets that are each sent
	/// through useOldTickets before the game reloads.
	/// </summary>
	public void onCompleteUpdateUser(User user){
		uiTools.hideLoader ();

		if (user == null) {
			uiTools.showMessage ("msg.something.wrong");
		} else {
			this.user = user;		
			ArrayList usedTickets = UserUtil.updateUser (user);
			useOldTickets(usedTickets);			
			gameController.reload();
		}			
	}

	/// <summary>
	/// Like onCompleteUpdateUser, but the user is also saved locally after the used tickets are
	/// sent.
	/// </summary>
	public void  onCompleteSetUID(User user){
		uiTools.hideLoader ();

		if (user == null) {
			uiTools.showMessage ("msg.something.wrong");
		} else {
			
			this.user = user;
			ArrayList	usedTickets = UserUtil.updateUser (user);
			useOldTickets(usedTickets);			
			UserUtil.saveUser (user);
			gameController.reload();
		}
	}

	/// <summary>
	/// A null user only hides the loader, with no message shown.
	/// </summary>
	public void onCompleteGetTickets(User user){
		uiTools.hideLoader ();
			
		if (user != null) {
			this.user = user;	
			UserUtil.updateUser (user);		
			gameController.reload();
		}
	}

	/// <summary>
	/// A returned ticket is marked inactive and the user saved; tickets are refetched whether or
	/// not one came back.
	/// </summary>
	public void onCompleteUseTickets(Ticket t){
		if (t != null) {
			t.isActive = false;
			UserUtil.saveUser (user);
		}

		StartCoroutine (ServicesUtil.getTickets (user, this));
	}

	/// <summary>
	/// Tickets are refetched whatever hasError says.
	/// </summary>
	public void onCompleteAddGame(bool hasError){
		StartCoroutine (ServicesUtil.getTickets (user, this));
	}

	/// <summary>
	/// Fills the fixed ticketRows in order with won tickets; rows past the list get null and
	/// tickets past the row count are not shown, e.g. 5 rows and 3 tickets leave the last two rows
	/// empty.
	/// </summary>
	public void onClickTickets(){
		modalType = 4;
		userForms.SetActive (true);
		profileForm.SetActive (false);
		ticketsForm.SetActive (true);
	
		ArrayList wonTickets = user.getWonTickets ();

		for (int i = 0; i < ticketRows.Length; i++) {
			TicketRow row = ticketRows [i];
			if (wonTickets != null && wonTickets.Count > i)
				row.setTicket( (Ticket)wonTickets [i]);
			else
				row.setTicket (null);
		}
	}

	/// <summary>
	/// Closing the list reopens the profile modal, which sets modalType back to 3.
	/// </summary>
	public void onClicTicketsOK(){
		modalType = 0;
		userForms.SetActive(false);
		ticketsForm.SetActive (false);

		
		showProfile ();
	}

	/// <summary>
	/// The two profile language boxes act as a pair: clicking one sets the other to the opposite
	/// and applies the chosen language at once.
	/// </summary>
	public void onProfileTRClick(){
		profileLangEN.setCheck (!profileLangTR.check);
		LanguageUtil.forceLanguage (profileLangTR.check ? "tr" : "en");
	}

	public void onProfileENClick(){
		profileLangTR.setCheck (!profileLangEN.check);
		LanguageUtil.forceLanguage (profileLangTR.check ? "tr" : "en");
	}

	/// <summary>
	/// Same pairing for the registration form's language boxes.
	/// </summary>
	public void onRegTRClick(){
		regLangEN.setCheck (!regLangTR.check);
		LanguageUtil.forceLanguage (regLangTR.check ? "tr" : "en");
	}

	public void onRegENClick(){
		regLangTR.setCheck (!regLangEN.check);
		LanguageUtil.forceLanguage (regLangTR.check ? "tr" : "en");
	}

	public void onReceiveNotification(string message){
		Debug.Log ("onReceiveNotification Msg : "+message);
		uiTools.showTextMessage (message);
	}

	/// <summary>
	/// Any loader and current message are cleared first so the raw text appears alone.
	/// </summary>
	public void showMessage(string msg){
		uiTools.hideLoader ();
		
		uiTools.onClickOK ();
		uiTools.showTextMessage (msg);
	}

	/// <summary>
	/// Only entries named NewMemberCredit or MaxBet are applied from their PValue, other names are
	/// ignored, and a later duplicate overrides an earlier one. Options are saved and reloaded into
	/// the game only for a non-null array.
	/// </summary>
	public void onParamResult(SimpleJSON.JSONArray jsonArray){
		if (jsonArray != null) {
			Options options = OptionsUtil.getOptions ();
			for (int i = 0; i < jsonArray.Count; i++) {
				SimpleJSON.JSONNode node = jsonArray [i];
				if (node != null) {
					string name = node ["Name"];
					if (!string.IsNullOrEmpty (name) && name == "NewMemberCredit") {
						options.newMemberCredit = node ["PValue"].AsInt;
					}
					if (!string.IsNullOrEmpty (name) && name == "MaxBet") {
						options.maxBet = node ["PValue"].AsInt;
					}
				}
			}

			OptionsUtil.saveOptions (options);
			gameController.reloadOptions ();
		}
	}
}
