/*
 * Runs the in-game HUD and the panels shown between waves. During play it shows the hearts, the
 * score and money counters and the rage bar. After a wave, a results panel leads to a weapon shop,
 * a location picker or a high-score view, or back to the menu. Each panel opens and closes by
 * playing "Show" or "Hide" on its Animator while its button handlers are attached or detached in
 * matching pairs, so only the open panel's buttons respond. Game state is read from and written to
 * the static Global fields and saved through GameAPI. Start must run first, because every other
 * method uses the animators and heart images it caches.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;

public class UITool : MonoBehaviour
{	
	/// <summary>
	/// Raised after the pause panel opens; OnPauseOff below is raised after it closes, so listeners
	/// can stop and resume gameplay.
	/// </summary>
	public event Action<UITool> OnPauseOn;
	public event Action<UITool> OnPauseOff;
	
	public CameraLoc camLoc = null;
	public CameraShop camShop = null;

	public GameObject heart = null;

	public Text scoreCounter = null;
	public Text moneyCounter = null;
	public Text scoreCounterLevel = null;
	public Text moneyCounterLevel = null;
	public Text moneyCounterShop = null;
	public Text costCounterShop = null;
	public Text weaponNameShop = null;
	public Text moneyCounterLoc = null;
	public Text costCounterLoc = null;
	public Text locationNameLoc = null;
	
	public Image rageLine = null;
	
	public Image levelUI = null;
	public Image shopUI = null;
	public Image pauseUI = null;
	public Image locUI = null;
	public Image hsUI = null;
	
	private Animator levelAnim = null;
	private Animator shopAnim = null;
	private Animator pauseAnim = null;
	private Animator locAnim = null;
	private Animator hsAnim = null;
	
	public Buttonx btLVRST;
	public Buttonx btLVSHOP;
	public Buttonx btLVHS;
	public Buttonx btLVLOC;
	public Buttonx btLVHOME;
	
	public Buttonx btSBUY;
	public Buttonx btSBACK;
	public Buttonx btSNEXT;
	public Buttonx btSLAST;

	public Buttonx btLCBUY;
	public Buttonx btLCBACK;
	public Buttonx btLCNEXT;
	public Buttonx btLCLAST;
	
	public Buttonx btPSRES;
	public Buttonx btPSHOME;
	public Buttonx btPSMUS;
	public Buttonx btPSSND;
	public Buttonx btPS;
	
	public Buttonx btHSBACK;
	
	private Image[] heartIcons = null;
	
	/// <summary>
	/// Colours for the music and sound toggles on the pause panel: green frame and body when the
	/// setting is on, grey when it is off.
	/// </summary>
	private Color32 greenFrame = new Color32(145, 198, 54, 255);
	private Color32 greenBody = new Color32(202, 243, 79, 255);
	private Color32 greyFrame = new Color32(99, 99, 99, 255);
	private Color32 greyBody = new Color32(180, 180, 180, 255);
	
	/// <summary>
	/// Weapon index shown in the shop, kept within 0..19 by the next and last handlers, which wrap
	/// at both ends.
	/// </summary>
	private int wid = 0;
	/// <summary>
	/// Location index shown in the picker, kept within 0..5 by its next and last handlers, which
	/// wrap at both ends.
	/// </summary>
	private int loc = 0;
	/// <summary>
	/// These three flags gate CheckPause. pause is true while the pause panel is open and end
	/// becomes true once EndLevel runs; opt is read there but is not set anywhere in this class.
	/// </summary>
	private bool pause = false;
	private bool opt = false;
	private bool end = false;
	
	/// <summary>
	/// Raw response text from the score request made in LoadFile.
	/// </summary>
	private string recState = null;
	/// <summary>
	/// rec[0] shows the locally stored best score and rec[1] shows the server response.
	/// </summary>
	public Text[] rec = null;
	
	/// <summary>
	/// Limits the ad and the score upload in ShowLevelUI to one per instance of this component,
	/// however often the results panel is shown.
	/// </summary>
	private bool ads = false;

	/// <summary>
	/// The order matters: SetupObject caches heartIcons before SetupUI calls UpdateLives, which
	/// indexes that array.
	/// </summary>
	private void Start ()
	{
		InitADS ();
		SetupObject ();
		SetupUI ();
	}
	private static void InitADS ()
	{
		Advertisement.Initialize ("YOUR_GAME_ID", false);
	}
	private void SetupObject ()
	{
		// GetComponentsInChildren also includes the heart object itself if it has an Image.
		// UpdateLives needs at least three entries here.
		heartIcons = heart.GetComponentsInChildren<Image> ();
		
		levelAnim = levelUI.GetComponent<Animator> ();
		shopAnim = shopUI.GetComponent<Animator> ();
		pauseAnim = pauseUI.GetComponent<Animator> ();
		locAnim = locUI.GetComponent<Animator> ();
		hsAnim = hsUI.GetComponent<Animator> ();
	}
	private void Update ()
	{
		UpdateRage ();
	}
	public void ResetGame ()
	{
		HideLevelUI ();
		StartCoroutine (WaitBeforeRestartLevel ());
	}
	private void SetupUI ()
	{
		// Only the pause button is wired at startup; every other panel's buttons are attached when
		// that panel opens.
		btPS.OnClick += CheckPause;
	
		Global.rage = 0.0f;
	
		scoreCounter.gameObject.SetActive (true);
		moneyCounter.gameObject.SetActive (true);
	
		UpdateLives ();
		UpdateScore ();
	}
	public void UpdateLives ()
	{
		// Hides all three hearts, then shows the first Global.lives of them; for example, 2 lives
		// shows icons 0 and 1. Global.lives must stay within 0..3, since it indexes the array
		// directly.
		for (int i = 0; i < 3; i++) {
			heartIcons [i].gameObject.SetActive (false);
		}
		for (int i = 0; i < Global.lives; i++) {
			heartIcons [i].gameObject.SetActive (true);
		}
	}
	public void UpdateScore ()
	{
		scoreCounter.text = Global.score.ToString ();
		moneyCounter.text = Global.money.ToString ();
	}
	private void UpdateRage ()
	{
		// The width is 29 * rage * 10, which is 290 px per 1.0 of rage, so a rage of 0.5 gives
		// 145. It is recomputed only while the current width is at most 290. It is then clamped to
		// 0..290; for example, a rage of 1.2 gives 348, which is cut to 290.
		if (rageLine.rectTransform.sizeDelta.x <= 290) {
			rageLine.rectTransform.sizeDelta = new Vector2 (29 * (Global.rage * 10), 20);
		}
		if (rageLine.rectTransform.sizeDelta.x < 0) {
			rageLine.rectTransform.sizeDelta = new Vector2 (0, 20);
		} else if (rageLine.rectTransform.sizeDelta.x > 290) {
			rageLine.rectTransform.sizeDelta = new Vector2 (290, 20);
		}
	}
	public void EndLevel ()
	{
		// Setting end stops CheckPause from opening the pause panel over the results.
		end = true;
		scoreCounter.gameObject.SetActive (false);
		moneyCounter.gameObject.SetActive (false);
		ShowLevelUI ();
	}

	private void ShowLevelUI ()
	{
		scoreCounterLevel.text = Global.score.ToString ();
		moneyCounterLevel.text = Global.money.ToString ();
		levelAnim.Play ("Show");
		EnableLevelUIBT ();
		GameAPI.Instance.MakeSaveData ();
		// The best score under the "hs" key is replaced only by a higher, nonzero score. If the
		// key is missing it is created with the current score, even a score of 0.
		if (Global.score != 0 && PlayerPrefs.HasKey ("hs") == true) {
			if (Global.score > PlayerPrefs.GetInt ("hs")) {
				PlayerPrefs.SetInt ("hs", Global.score);
			}
		} else if (PlayerPrefs.HasKey ("hs") == false) {
			PlayerPrefs.SetInt ("hs", Global.score);
		}
		
		// With no lives left this is a game over. The ad and the score upload run only the first
		// time, and the ad only if Global.ads is true. The main button then reads "restart";
		// otherwise it reads "next wave".
		if (Global.lives == 0) {
			if (ads == false) {
				ads = true;
				if (Global.ads == true) {
					Advertisement.Show ();
				}
				if (Global.score != 0) {
					new WWW ("http://scores.example/scores/punch/api.php?score=" + Global.score + "&type=4");
				}
			}
			btLVRST.transform.GetComponentInChildren<Text> ().text = "restart";
		} else {
			btLVRST.transform.GetComponentInChildren<Text> ().text = "next wave";
		}
		// The second Text holds the location name. Images 3 to 8 are six markers, one for each
		// location index 0..5. All are cleared, then the current one is set to 0.5; for example,
		// locId 2 marks image 5.
		levelUI.GetComponentsInChildren<Text> () [1].text = Global.loc [Global.locId];
		levelUI.GetComponentsInChildren<Image> () [3].SetTransparency (0.0f);
		levelUI.GetComponentsInChildren<Image> () [4].SetTransparency (0.0f);
		levelUI.GetComponentsInChildren<Image> () [5].SetTransparency (0.0f);
		levelUI.GetComponentsInChildren<Image> () [6].SetTransparency (0.0f);
		levelUI.GetComponentsInChildren<Image> () [7].SetTransparency (0.0f);
		levelUI.GetComponentsInChildren<Image> () [8].SetTransparency (0.0f);
		levelUI.GetComponentsInChildren<Image> () [Global.locId + 3].SetTransparency (0.5f);
		// The pause button stays hidden while panels are up; only HidePauseUI shows it again.
		btPS.gameObject.SetActive (false);
	}
	private void HideLevelUI ()
	{
		levelAnim.Play ("Hide");
		DisableLevelUIBT ();
	}
	private void ShowHsUI ()
	{
		// The panel is not shown here; LoadFile plays "Show" after its request completes.
		StartCoroutine ("LoadFile");
	}
	private void HideHsUI ()
	{
		hsAnim.Play ("Hide");
		DisableHsUIBT ();
	}
	private void ShowShopUI ()
	{
		shopAnim.Play ("Show");
		EnableShopUIBT ();
		SetupShopUI ();
	}
	private void HideShopUI ()
	{
		shopAnim.Play ("Hide");
		DisableShopUIBT ();
	}
	private void ShowLocUI ()
	{
		locAnim.Play ("Show");
		EnableLocUIBT ();
		SetupLocUI ();
	}
	/// <summary>
	/// The button reads "buy" and the cost is shown only while the location is unowned (locOwn 0);
	/// otherwise it reads "select". The markers use the same scheme as the results panel, keyed on
	/// loc.
	/// </summary>
	private void SetupLocUI ()
	{
		moneyCounterLoc.text = Global.money.ToString ();
		costCounterLoc.text = Global.locCost [loc].ToString ();
		locationNameLoc.text = Global.locName [loc];
		if (Global.locOwn [loc] == 0) {
			btLCBUY.transform.GetComponentInChildren<Text> ().text = "buy";
			costCounterLoc.gameObject.SetActive (true);
		} else {
			btLCBUY.transform.GetComponentInChildren<Text> ().text = "select";
			costCounterLoc.gameObject.SetActive (false);
		}
		locUI.GetComponentsInChildren<Text> () [1].text = Global.loc [loc];
		locUI.GetComponentsInChildren<Image> () [3].SetTransparency (0.0f);
		locUI.GetComponentsInChildren<Image> () [4].SetTransparency (0.0f);
		locUI.GetComponentsInChildren<Image> () [5].SetTransparency (0.0f);
		locUI.GetComponentsInChildren<Image> () [6].SetTransparency (0.0f);
		locUI.GetComponentsInChildren<Image> () [7].SetTransparency (0.0f);
		locUI.GetComponentsInChildren<Image> () [8].SetTransparency (0.0f);
		locUI.GetComponentsInChildren<Image> () [loc + 3].SetTransparency (0.5f);
	}
	private void HideLocUI ()
	{
		locAnim.Play ("Hide");
		DisableLocUIBT ();
	}
	private void SetupShopUI ()
	{
		moneyCounterShop.text = Global.money.ToString ();
		// The shop mirrors the location picker: the cost is shown with "buy" for an unowned
		// weapon, and "equip" replaces it once weaponOwn is 1.
		costCounterShop.text = Global.weaponCost [wid].ToString ();
		weaponNameShop.text = Global.weaponNames [wid];
		if (Global.weaponOwn [wid] == 0) {
			btSBUY.transform.GetComponentInChildren<Text> ().text = "buy";
			costCounterShop.gameObject.SetActive (true);
		} else {
			btSBUY.transform.GetComponentInChildren<Text> ().text = "equip";
			costCounterShop.gameObject.SetActive (false);
		}
	}
	private void CheckPause (Buttonx obj)
	{
		if (pause == false && end == false && opt == false) {
			ShowPauseUI ();
		}
	}
	private void ShowPauseUI ()
	{
		pause = true;
		pauseAnim.Play ("Show");
		SetupVolumeButtonsPause ();
		EnablePauseUIBT ();
		btPS.gameObject.SetActive (false);
		
		if (OnPauseOn != null) {
			OnPauseOn (this);
		}
	}
	private void HidePauseUI ()
	{
		pause = false;
		pauseAnim.Play ("Hide");
		DisablePauseUIBT ();
		btPS.gameObject.SetActive (true);
		
		if (OnPauseOff != null) {
			OnPauseOff (this);
		}
	}
	/// <summary>
	/// Each Enable method adds handlers with += and each Disable method removes them with -=. These
	/// calls must stay paired, or a single click would run a handler more than once.
	/// </summary>
	private void EnableLevelUIBT ()
	{
		btLVRST.OnClick += OnClickLevelRestart;
		btLVSHOP.OnClick += OnClickLevelShop;
		btLVHS.OnClick += OnClickLevelHs;
		btLVLOC.OnClick += OnClickLevelLocation;
		btLVHOME.OnClick += OnClickLevelHome;
	}
	private void DisableLevelUIBT ()
	{
		btLVRST.OnClick -= OnClickLevelRestart;
		btLVSHOP.OnClick -= OnClickLevelShop;
		btLVHS.OnClick -= OnClickLevelHs;
		btLVLOC.OnClick -= OnClickLevelLocation;
		btLVHOME.OnClick -= OnClickLevelHome;
	}
	private void EnablePauseUIBT ()
	{
		btPSRES.OnClick += OnClickPauseResume;
		btPSHOME.OnClick += OnClickPauseHome;
		btPSMUS.OnClick += OnClickMus;
		btPSSND.OnClick += OnClickSnd;
	}
	private void DisablePauseUIBT ()
	{
		btPSRES.OnClick -= OnClickPauseResume;
		btPSHOME.OnClick -= OnClickPauseHome;
		btPSMUS.OnClick -= OnClickMus;
		btPSSND.OnClick -= OnClickSnd;
	}
	private void EnableShopUIBT ()
	{
		btSBACK.OnClick += OnClickShopBack;
		btSBUY.OnClick += OnClickShopBuy;
		btSNEXT.OnClick += OnClickShopNext;
		btSLAST.OnClick += OnClickShopLast;
	}
	private void DisableShopUIBT ()
	{
		btSBACK.OnClick -= OnClickShopBack;
		btSBUY.OnClick -= OnClickShopBuy;
		btSNEXT.OnClick -= OnClickShopNext;
		btSLAST.OnClick -= OnClickShopLast;
	}
	private void EnableLocUIBT ()
	{
		btLCBACK.OnClick += OnClickLocBack;
		btLCBUY.OnClick += OnClickLocBuy;
		btLCNEXT.OnClick += OnClickLocNext;
		btLCLAST.OnClick += OnClickLocLast;
	}
	private void DisableLocUIBT ()
	{
		btLCBACK.OnClick -= OnClickLocBack;
		btLCBUY.OnClick -= OnClickLocBuy;
		btLCNEXT.OnClick -= OnClickLocNext;
		btLCLAST.OnClick -= OnClickLocLast;
	}
	private void EnableHsUIBT ()
	{
		btHSBACK.OnClick += OnClickHsBack;
	}
	private void DisableHsUIBT ()
	{
		btHSBACK.OnClick -= OnClickHsBack;
	}
	
	/// <summary>
	/// A purchase needs enough money and an unowned weapon. It deducts the cost, marks the weapon
	/// owned, equips it, saves and restarts after the delay. An owned weapon is only equipped
	/// before returning to the results panel, without saving. An unowned weapon the player can't
	/// afford does nothing.
	/// </summary>
	private void OnClickShopBuy (Buttonx obj)
	{
		
		if (Global.money >= Global.weaponCost [wid] && Global.weaponOwn [wid] == 0) {
			Global.money -= Global.weaponCost [wid];
			Global.weaponOwn [wid] = 1;
			Global.equip = wid;
			GameAPI.Instance.MakeSaveData ();			
			HideShopUI ();
			StartCoroutine (WaitBeforeRestartLevel ());
		} else {
			if (Global.weaponOwn [wid] == 1) {
				Global.equip = wid;
				HideShopUI ();
				ShowLevelUI ();
			}
		}
	}
	private void OnClickShopNext (Buttonx obj)
	{
		// A normal step sets the camera's target index and direction, and the shop camera then
		// moves while moveCam is true. Wrapping from 19 to 0 calls MoveToPos(0) instead.
		if (wid < 19) {
			wid++;
			camShop.wid = wid;
			camShop.dir = Vector3.right;
			camShop.moveCam = true;
			SetupShopUI ();
		} else {
			wid = 0;
			camShop.wid = wid;
			camShop.MoveToPos (0);
			SetupShopUI ();
		}
	}
	private void OnClickShopLast (Buttonx obj)
	{
		if (wid > 0) {
			wid--;
			camShop.wid = wid;
			camShop.dir = Vector3.left;
			camShop.moveCam = true;
			SetupShopUI ();
		} else {
			// Wrapping from 0 to 19 calls MoveToPos(1) instead of stepping the camera.
			wid = 19;
			camShop.wid = wid;
			camShop.MoveToPos (1);
			SetupShopUI ();
		}
	}
	private void OnClickShopBack (Buttonx obj)
	{
		HideShopUI ();
		ShowLevelUI ();
	}
	private void OnClickHsBack (Buttonx obj)
	{
		HideHsUI ();
		ShowLevelUI ();
	}
	private void OnClickLevelShop (Buttonx obj)
	{
		HideLevelUI ();
		ShowShopUI ();
	}
	private void OnClickLevelRestart (Buttonx obj)
	{
		HideLevelUI ();
		StartCoroutine (WaitBeforeRestartLevel ());
	}
	private void OnClickLevelHs (Buttonx obj)
	{
		HideLevelUI ();
		ShowHsUI ();
	}
	private void OnClickLevelLocation (Buttonx obj)
	{
		HideLevelUI ();
		ShowLocUI ();
	}
	private void OnClickLevelHome (Buttonx obj)
	{
		// Stops the game music before fading to the "Menu" scene; the pause panel's home button
		// below does the same.
		MusicCore.Instance.StopGame ();
		Initiate.Fade ("Menu", Color.black, 3.0f);
	}
	private void OnClickPauseHome (Buttonx obj)
	{
		MusicCore.Instance.StopGame ();
		Initiate.Fade ("Menu", Color.black, 3.0f);
	}
	private void OnClickPauseResume (Buttonx obj)
	{
		HidePauseUI ();
	}
	private void OnClickLocBack (Buttonx obj)
	{
		HideLocUI ();
		ShowLevelUI ();
	}
	/// <summary>
	/// Buying (with enough money and not owned) or selecting (already owned) both reset lives to 3
	/// and score to 0, set locId and restart in that location. Only the purchase path saves.
	/// </summary>
	private void OnClickLocBuy (Buttonx obj)
	{
		if (Global.money >= Global.locCost [loc] && Global.locOwn [loc] == 0) {
			Global.money -= Global.locCost [loc];
			Global.locOwn [loc] = 1;
			Global.locId = loc;
			Global.lives = 3;
			Global.score = 0;
			GameAPI.Instance.MakeSaveData ();
			HideLocUI ();
			StartCoroutine (WaitBeforeRestartLevel ());
		} else {
			if (Global.locOwn [loc] == 1) {
				Global.lives = 3;
				Global.score = 0;
				Global.locId = loc;
				HideLocUI ();
				StartCoroutine (WaitBeforeRestartLevel ());
			}
		}
	}
	private void OnClickLocNext (Buttonx obj)
	{
		// Mirrors the shop stepping over 0..5. Wrapping from 5 to 0 calls MoveToPos(0), and
		// wrapping from 0 to 5 below calls MoveToPos(2).
		if (loc < 5) {
			loc++;
			camLoc.loc = loc;
			camLoc.dir = Vector3.right;
			camLoc.moveCam = true;
			SetupLocUI ();
		} else {
			loc = 0;
			camLoc.loc = loc;
			camLoc.MoveToPos (0);
			SetupLocUI ();
		}
	}
	private void OnClickLocLast (Buttonx obj)
	{
		if (loc > 0) {
			loc--;
			camLoc.loc = loc;
			camLoc.dir = Vector3.left;
			camLoc.moveCam = true;
			SetupLocUI ();
		} else {
			loc = 5;
			camLoc.loc = loc;
			camLoc.MoveToPos (2);
			SetupLocUI ();
		}
	}
	private void SetupVolumeButtonsPause ()
	{
		// Resets both toggles to grey, then turns green whichever of music and sound is enabled in
		// Global.
		btPSMUS.GetComponentsInChildren<Image> () [1].color = greyFrame;
		btPSMUS.GetComponentsInChildren<Image> () [2].color = greyBody;
		btPSSND.GetComponentsInChildren<Image> () [1].color = greyFrame;
		btPSSND.GetComponentsInChildren<Image> () [2].color = greyBody;
	
		if (Global.music == true) {
			btPSMUS.GetComponentsInChildren<Image> () [1].color = greenFrame;
			btPSMUS.GetComponentsInChildren<Image> () [2].color = greenBody;
		}
		if (Global.sound == true) {
			btPSSND.GetComponentsInChildren<Image> () [1].color = greenFrame;
			btPSSND.GetComponentsInChildren<Image> () [2].color = greenBody;
		}
	}
	private void OnClickMus (Buttonx obj)
	{
		if (Global.music == true) {
			DisableMusic ();
		} else {
			EnableMusic ();
		}
		SetupVolumeButtonsPause ();
	}
	private void OnClickSnd (Buttonx obj)
	{
		if (Global.sound == true) {
			DisableSound ();
		} else {
			EnableSound ();
		}
		SetupVolumeButtonsPause ();
	}
	private void EnableSound ()
	{
		Global.sound = true;
	}
	private void DisableSound ()
	{
		Global.sound = false;
	}
	/// <summary>
	/// Starts the game music if it isn't playing and sets the volume to 0.75. DisableMusic only
	/// mutes it with volume 0 and does not stop it.
	/// </summary>
	private void EnableMusic ()
	{
		if (MusicCore.Instance.play == false) {
			MusicCore.Instance.PlayGame ();
		}
		MusicCore.Instance.SetVolume (0.75f);
		Global.music = true;
	}
	private void DisableMusic ()
	{
		MusicCore.Instance.SetVolume (0);
		Global.music = false;
	}
	private IEnumerator WaitBeforeRestartLevel ()
	{
		// WaitForSeconds waits 0.5 seconds of scaled time. After a game over, a new run starts
		// with 3 lives and a score of 0. Otherwise lives and score carry over into the next wave
		// in the scene named by Global.loc[Global.locId].
		yield return new WaitForSeconds (0.5f);
		if (Global.lives == 0) {
			Global.lives = 3;
			Global.score = 0;
		}
		Initiate.Fade (Global.loc [Global.locId], Color.black, 3.0f);
	}
	private IEnumerator LoadFile ()
	{
		WWW www = new WWW ("http://scores.example/scores/punch/api.php?type=2");
		// The coroutine waits until the request finishes, and only then fills rec and opens the
		// panel. An empty response shows "0" in rec[1].
		yield return www;
		recState = www.text;
		if (PlayerPrefs.HasKey ("hs") == true) {
			rec [0].text = PlayerPrefs.GetInt ("hs").ToString ();
		} else {
			rec [0].text = "0";
		}
		if (recState.Length != 0) {
			rec [1].text = recState;
		} else {
			rec [1].text = "0";
		}
		
		hsAnim.Play ("Show");
		EnableHsUIBT ();
	}
}
