/*
 * Runs the main menu: it connects Buttonx click events to handlers, shows and hides five animated
 * panels (options, location select, tutorial, save delete, shop), and loads a level once a
 * location is bought or selected. Each Show method subscribes its panel's buttons and unsubscribes
 * the main menu buttons, and the matching Hide reverses both, so the menu and the open panel do
 * not react to clicks at the same time. Shop labels and purchase handlers are set up when IAP
 * reports that it is initialized. The selected location is kept in loc, which indexes the Global
 * location arrays and is copied into camLoc for camera movement.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class UIToolMenu : MonoBehaviour {

	/// <summary>
	/// Each panel image must carry an Animator with "Show" and "Hide" states; SetupObject caches
	/// these Animators.
	/// </summary>
	public UnityEngine.UI.Image optUI;
	public UnityEngine.UI.Image locUI;
	public UnityEngine.UI.Image tutUI;
	public UnityEngine.UI.Image saveUI;
	public UnityEngine.UI.Image shopUI;

	private Animator optAnim;
	private Animator locAnim;
	private Animator tutAnim;
	private Animator saveAnim;
	private Animator shopAnim;

	public Buttonx btPLAY;
	public Buttonx btMG;
	public Buttonx btOPT;
	public Buttonx btHS;
	public Buttonx btACHV;
	public Buttonx btTUT;
	public Buttonx btSHOP;
	public Buttonx btLCBUY;
	public Buttonx btLCBACK;
	public Buttonx btLCNEXT;
	public Buttonx btLCLAST;
	public Buttonx btOPBACK;
	public Buttonx btOPDELETE;
	public Buttonx btOPMUS;
	public Buttonx btOPSND;
	public Buttonx btTUTBACK;
	public Buttonx btSHOPBACK;
	public Buttonx btSVBACK;
	public Buttonx btSVDELETE;

	public CameraLoc camLoc;
	public UnityEngine.UI.Text moneyCounterLoc;
	public UnityEngine.UI.Text costCounterLoc;
	public UnityEngine.UI.Text locationNameLoc;

	/// <summary>
	/// Index of the location on display, kept within 0..5 by the next and last handlers; it indexes
	/// Global.locCost, locName, locOwn and loc, and selects the highlighted image at loc+3.
	/// </summary>
	private int loc;
	/// <summary>
	/// Filled from shopUI's children in hierarchy order; indexes 0 to 3 are the gold packs and
	/// index 4 is remove-ads, so at least five Buttonx children are required.
	/// </summary>
	private Buttonx[] shopButtons;
	private string saveGame;

	/// <summary>
	/// The green pair marks an enabled toggle and the grey pair a disabled one in
	/// SetupVolumeButtonsOptions.
	/// </summary>
	private Color32 greenFrame = new Color32(145, 198, 54, 255);
	private Color32 greenBody = new Color32(202, 243, 79, 255);
	private Color32 redFrame = new Color32(106, 0, 22, 255);
	private Color32 redBody = new Color32(255, 8, 8, 255);
	private Color32 yelFrame = new Color32(255, 185, 0, 255);
	private Color32 yelBody = new Color32(255, 206, 0, 255);
	private Color32 greyFrame = new Color32(99, 99, 99, 255);
	private Color32 greyBody = new Color32(180, 180, 180, 255);

	// Use this for initialization
	void Start () {
		// SetupObject has to run first, because every Show and Hide call uses the Animators it
		// caches.
		SetupObject ();
		PlayMenuMusic ();
		EnableMenuUIBT ();
	}

	private void SetupObject(){
		optAnim = optUI.GetComponent<Animator> ();
		locAnim = locUI.GetComponent<Animator> ();
		tutAnim = tutUI.GetComponent<Animator> ();
		saveAnim = saveUI.GetComponent<Animator> ();
		shopAnim = shopUI.GetComponent<Animator> ();
		shopButtons = shopUI.GetComponentsInChildren<Buttonx>();

		 // IAP may finish initializing before this menu starts, so the handler runs directly in
		 // that case and waits for OnInit otherwise.
		 if (IAP.init) {
			 OnIapInit(null);
		 } else {
		 	IAP.OnInit += OnIapInit;
		 }
	}

	private void OnIapInit(IAP obj){
		SetupShopUI();
		EnableShopButtons();
		// Unsubscribing keeps this object from running the shop setup again on any later init
		// notification.
		IAP.OnInit -= OnIapInit;

		// The store's purchase record is copied into the "NoAds" PlayerPrefs key. After that, only
		// the key's presence matters: ads are switched off and the remove-ads button is moved off
		// screen to 9999,9999.
		if ( IAP.CheckBuyState("no_ads") && !PlayerPrefs.HasKey("NoAds")) { PlayerPrefs.SetInt("NoAds",1); }
		if ( PlayerPrefs.HasKey("NoAds") ) { 
			Global.ads = false; shopButtons[4].transform.localPosition = new Vector3(9999f, 9999f, 0); 
		}
	}

	private void SetupShopUI(){
		// Each label joins the pack name with the store's localized price, so each product ID must
		// resolve in the store controller.
		shopButtons[0].GetComponentInChildren<UnityEngine.UI.Text>().text = "500 Gold " + IAP.m_StoreController.products.WithID("500g").metadata.localizedPriceString;
		shopButtons[1].GetComponentInChildren<UnityEngine.UI.Text>().text = "1000 Gold " + IAP.m_StoreController.products.WithID("1000g").metadata.localizedPriceString;
		shopButtons[2].GetComponentInChildren<UnityEngine.UI.Text>().text = "2500 Gold " + IAP.m_StoreController.products.WithID("2500g").metadata.localizedPriceString;
		shopButtons[3].GetComponentInChildren<UnityEngine.UI.Text>().text = "5000 Gold " + IAP.m_StoreController.products.WithID("5000g").metadata.localizedPriceString;
		shopButtons[4].GetComponentInChildren<UnityEngine.UI.Text>().text = "remove ads " + IAP.m_StoreController.products.WithID("no_ads").metadata.localizedPriceString;
	}

	private void EnableShopButtons(){
		// These subscriptions are never removed, so shop buttons stay wired for the object's
		// lifetime, unlike the panel back buttons.
		shopButtons[0].OnClick += OnBuyGold0;
		shopButtons[1].OnClick += OnBuyGold1;
		shopButtons[2].OnClick += OnBuyGold2;
		shopButtons[3].OnClick += OnBuyGold3;
		shopButtons[4].OnClick += OnBuyAds;
	}

	/// <summary>
	/// Each handler sends a fixed index to IAP, so a button's position in shopButtons decides which
	/// index its click sends.
	/// </summary>
	private void OnBuyGold0(Buttonx obj){ IAP.BuyCons(0); }
	private void OnBuyGold1(Buttonx obj){ IAP.BuyCons(1); }
	private void OnBuyGold2(Buttonx obj){ IAP.BuyCons(2); }
	private void OnBuyGold3(Buttonx obj){ IAP.BuyCons(3); }
	private void OnBuyAds(Buttonx obj){ IAP.BuyNonConse(0); }

	private void PlayMenuMusic(){ 
		MusicCore.Instance.PlayMenu();	
	}

	/// <summary>
	/// Every Show/Hide pair plays the panel animation and then swaps which set of buttons is
	/// subscribed.
	/// </summary>
	private void ShowDeleteUI(){		
		saveAnim.Play("Show");
		EnableDeleteUIBT();
		DisableMenuUIBT();
	}

	private void HideDeleteUI(){
		saveAnim.Play("Hide");
		DisableDeleteUIBT();
		EnableMenuUIBT();
	}

	private void ShowTutUI(){
		tutAnim.Play("Show");
		EnableTutUIBT();
		DisableMenuUIBT();
	}

	private void HideTutUI(){
		tutAnim.Play("Hide");
		DisableTutUIBT();
		EnableMenuUIBT();
	}

	private void ShowShopUI(){
		shopAnim.Play("Show");
		EnableShopUIBT();
		DisableMenuUIBT();
	}

	private void HideShopUI(){
		shopAnim.Play("Hide");
		DisableShopUIBT();
		EnableMenuUIBT();
	}

	private void ShowLocUI(){		
		locAnim.Play("Show");
		EnableLocUIBT();
		SetupLocUI();
		DisableMenuUIBT();
	}

	private void SetupLocUI(){
		moneyCounterLoc.text = Global.money.ToString();
		costCounterLoc.text = Global.locCost[loc].ToString();
		locationNameLoc.text = Global.locName[loc];
		
		// A locOwn value of 0 means not owned, so the button reads "buy" and the cost is shown;
		// any other value shows "select" and hides the cost.
		if (Global.locOwn[loc] == 0) {
			btLCBUY.transform.GetComponentInChildren<UnityEngine.UI.Text>().text = "buy";
			costCounterLoc.gameObject.SetActive(true);
		} else {
			btLCBUY.transform.GetComponentInChildren<UnityEngine.UI.Text>().text = "select";
			costCounterLoc.gameObject.SetActive(false);
		}

		// The second Text under locUI shows the scene name held in Global.loc for this index.
		locUI.GetComponentsInChildren<UnityEngine.UI.Text>()[1].text = Global.loc[loc];

		// Child images 3 to 8 are cleared to transparency 0, and then the one at loc+3 is set to
		// 0.5. For example, loc 2 highlights image 5.
		locUI.GetComponentsInChildren<UnityEngine.UI.Image>()[3].SetTransparency(0f);
		locUI.GetComponentsInChildren<UnityEngine.UI.Image>()[4].SetTransparency(0f);
		locUI.GetComponentsInChildren<UnityEngine.UI.Image>()[5].SetTransparency(0f);
		locUI.GetComponentsInChildren<UnityEngine.UI.Image>()[6].SetTransparency(0f);
		locUI.GetComponentsInChildren<UnityEngine.UI.Image>()[7].SetTransparency(0f);
		locUI.GetComponentsInChildren<UnityEngine.UI.Image>()[8].SetTransparency(0f);
		locUI.GetComponentsInChildren<UnityEngine.UI.Image>()[loc+3].SetTransparency(0.5f);
	}

	private void HideLocUI(){
		locAnim.Play("Hide");
		DisableLocUIBT();
		EnableMenuUIBT();
	}

	private void ShowOptUI(){		
		optAnim.Play("Show");
		SetupVolumeButtonsOptions();
		EnableOptUIBT();
		DisableMenuUIBT();
	}

	private void SetupVolumeButtonsOptions(){
		// Both buttons are reset to grey first and then turned green for each flag that is on, so
		// calling this after every toggle redraws the current state.
		btOPMUS.GetComponentsInChildren<UnityEngine.UI.Image>()[1].color = greyFrame;
		btOPMUS.GetComponentsInChildren<UnityEngine.UI.Image>()[2].color = greyBody;
		btOPSND.GetComponentsInChildren<UnityEngine.UI.Image>()[1].color = greyFrame;
		btOPSND.GetComponentsInChildren<UnityEngine.UI.Image>()[2].color = greyBody;

		if (Global.music){
			btOPMUS.GetComponentsInChildren<UnityEngine.UI.Image>()[1].color = greenFrame;
			btOPMUS.GetComponentsInChildren<UnityEngine.UI.Image>()[2].color = greenBody;	
		} 
		if (Global.sound) {
			btOPSND.GetComponentsInChildren<UnityEngine.UI.Image>()[1].color = greenFrame;
			btOPSND.GetComponentsInChildren<UnityEngine.UI.Image>()[2].color = greenBody;	
		}
	}

	private void HideOptUI(){
		optAnim.Play("Hide");
		DisableOptUIBT();
		EnableMenuUIBT();
	}

	/// <summary>
	/// Enable and Disable use the same method groups with += and -=, so each removal matches the
	/// handler added earlier.
	/// </summary>
	private void EnableMenuUIBT(){
		btPLAY.OnClick += OnClickPlay;
		btMG.OnClick += OnClickMg;
		btOPT.OnClick += OnClickOpt;
		btTUT.OnClick += OnClickTut;
		btSHOP.OnClick += OnClickShop;
	}

	private void DisableMenuUIBT(){
		btPLAY.OnClick -= OnClickPlay;
		btMG.OnClick -= OnClickMg;
		btOPT.OnClick -= OnClickOpt;
		btTUT.OnClick -= OnClickTut;
		btSHOP.OnClick -= OnClickShop;
	}

	private void EnableDeleteUIBT(){
		btSVBACK.OnClick += OnClickDeleteBack;
		btSVDELETE.OnClick += OnClickDeleteOk;
	}

	private void DisableDeleteUIBT(){
		btSVBACK.OnClick -= OnClickDeleteBack;
		btSVDELETE.OnClick -= OnClickDeleteOk;
	}

	private void EnableTutUIBT(){
		btTUTBACK.OnClick += OnClickTutBack;
	}

	private void DisableTutUIBT(){
		btTUTBACK.OnClick -= OnClickTutBack;
	}

	private void EnableLocUIBT(){
		btLCBACK.OnClick += OnClickLocBack;
		btLCBUY.OnClick += OnClickLocBuy;
		btLCNEXT.OnClick += OnClickLocNext;
		btLCLAST.OnClick += OnClickLocLast;
	}

	private void DisableLocUIBT(){
		btLCBACK.OnClick -= OnClickLocBack;
		btLCBUY.OnClick -= OnClickLocBuy;
		btLCNEXT.OnClick -= OnClickLocNext;
		btLCLAST.OnClick -= OnClickLocLast;
	}

	private void EnableOptUIBT(){
		btOPBACK.OnClick += OnClickOptBack;
		btOPDELETE.OnClick += OnClickOptDelete;
		btOPMUS.OnClick += OnClickMus;
		btOPSND.OnClick += OnClickSnd;
	}

	private void DisableOptUIBT(){
		btOPBACK.OnClick -= OnClickOptBack;
		btOPDELETE.OnClick -= OnClickOptDelete;
		btOPMUS.OnClick -= OnClickMus;
		btOPSND.OnClick -= OnClickSnd;
	}

	private void EnableShopUIBT(){
		btSHOPBACK.OnClick += OnClickShopBack;
	}

	private void DisableShopUIBT(){
		btSHOPBACK.OnClick -= OnClickShopBack;
	}

	//// BTN FUNCTION ////
	private void OnClickPlay(Buttonx obj){
		ShowLocUI();
	}

	private void OnClickMg(Buttonx obj){		
		Application.OpenURL("market://details?id="+Application.identifier);
	}

	private void OnClickAchiv(Buttonx obj){
	}

	private void OnClickTut(Buttonx obj){
		ShowTutUI();
	}

	private void OnClickShop(Buttonx obj){
		ShowShopUI();
	}

	private void OnClickOpt(Buttonx obj){
		ShowOptUI();
	}

	private void OnClickTutBack(Buttonx obj){
		HideTutUI();
	}

	private void OnClickOptBack(Buttonx obj){
		HideOptUI();
	}

	private void OnClickLocBack(Buttonx obj){
		HideLocUI();
	}

	private void OnClickShopBack(Buttonx obj){
		HideShopUI();
	}

	/// <summary>
	/// Two paths start a level. An unowned location the player can afford is paid for and marked
	/// owned. An owned location starts with no charge. An unowned location the player cannot afford
	/// does nothing. For example, money 700 and cost 500 leave 200 and set locOwn to 1.
	/// </summary>
	private void OnClickLocBuy(Buttonx obj){
		if (Global.money >= Global.locCost[loc] && Global.locOwn[loc] == 0) 
		{
			Global.money -= Global.locCost[loc];
			Global.locOwn[loc] = 1;
			Global.locId = loc;
			Global.lives = 3;
			Global.score = 0;
			HideLocUI();
			// Saving comes after the money and ownership changes, so the purchase is stored.
			GameAPI.Instance.MakeSaveData();
			MusicCore.Instance.StopMenu();
			if(Global.music){ MusicCore.Instance.PlayGame(); }
			// The scene load is deferred to the coroutine so it happens after the short wait.
			StartCoroutine(WaitBeforeRestartLevel());
		} 
		else if (Global.locOwn[loc] == 1) {
			Global.lives = 3;
			Global.score = 0;
			Global.locId = loc;
			HideLocUI ();
			MusicCore.Instance.StopMenu();
			if(Global.music){ MusicCore.Instance.PlayGame(); }
			StartCoroutine(WaitBeforeRestartLevel());
		}
	}

	private void OnClickLocNext(Buttonx obj){
		// Index 5 is the last location. Next from 5 wraps to 0 and positions the camera with
		// MoveToPos(0) instead of a rightward slide.
		if(loc < 5){
			loc++;
			camLoc.loc = loc;
			camLoc.dir = Vector3.right;
			camLoc.moveCam = true;
			SetupLocUI();
		}else {
			loc = 0;
			camLoc.loc = loc;
			camLoc.MoveToPos(0);
			SetupLocUI();
		}

		print("loc >>> " + loc);
	}

	private void OnClickLocLast(Buttonx obj){
		if(loc > 0){
			loc--;
			camLoc.loc = loc;
			camLoc.dir = Vector3.left;
			camLoc.moveCam = true;
			SetupLocUI();
		}else {
			// Going back from 0 wraps to 5 and positions the camera with MoveToPos(2) instead of a
			// leftward slide.
			loc = 5;
			camLoc.loc = loc;
			camLoc.MoveToPos(2);
			SetupLocUI();
		}

		print("loc <<< " + loc);
	}

	private void OnClickMus(Buttonx obj){
		// The flag is flipped first and the colours are redrawn from the new value.
		if (Global.music){ DisableMusic(); } else { EnableMusic(); }
		SetupVolumeButtonsOptions();
	}

	private void OnClickSnd(Buttonx obj){
		if (Global.sound){ DisableSound(); } else { EnableSound(); }
		SetupVolumeButtonsOptions();
	}

	private void OnClickOptDelete(Buttonx obj){
		// Hiding the options panel re-enables the menu buttons, and showing the delete panel then
		// disables them again, so the order leaves only the delete buttons active.
		HideOptUI();
		ShowDeleteUI();
	}

	private void OnClickDeleteBack(Buttonx obj){
		HideDeleteUI();
		ShowOptUI();
	}

	private void OnClickDeleteOk(Buttonx obj){
		DeleteSave();
		HideDeleteUI();
	}	

	private void DeleteSave() {
		GameAPI.Instance.DeleteSave();
	}

	private void EnableSound() {
		Global.sound = true;
	}

	private void DisableSound() {
		Global.sound = false;
	}

	private void EnableMusic() {
		// The music toggle changes the menu volume directly (0.75 on, 0 off), while the sound
		// toggle only flips its flag.
		MusicCore.Instance.SetMenuVolume(0.75f);
		Global.music = true;
	}

	private void DisableMusic() {
		MusicCore.Instance.SetMenuVolume(0f);
		Global.music = false;
	}

	private IEnumerator WaitBeforeRestartLevel(){
		yield return new WaitForSeconds(0.1f);
				
		// Lives are reset only when they are 0; both callers here have already set them to 3.
		if(Global.lives == 0){
			Global.lives = 3;
			Global.score = 0;
		}
		
		// Fades to black over 3 into the scene named by Global.loc at the chosen index.
		Initiate.Fade(Global.loc[Global.locId],Color.black,3f);
	}
}
