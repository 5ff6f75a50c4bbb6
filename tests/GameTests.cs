/*
 * Tests that drive the game the way a player would, by sending named commands through
 * Example.Command, then check the loaded scene, which panels show, label texts, saved prefs and
 * what was printed to the console. The constructor resets the shared static game, store and prefs
 * state before each test, and Example.Start is called last. Because that state is shared, parallel
 * test runs are turned off.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

// What a player does, through the example's scenes, then the rules it rests on.
public class GameTests
{
	/// <summary>
	/// xUnit builds a new instance for each test, so this reset runs before every test and no test
	/// sees another's money, purchases or scene.
	/// </summary>
	public GameTests ()
	{
		Engine.Step (0);
		// File.Delete does not throw when the prefs file is missing, so a first run needs no
		// check.
		File.Delete (PlayerPrefs.path);
		Global.NewSave ();
		Global.lives = 3;
		Global.score = 0;
		Global.locId = 0;
		Global.music = true;
		Global.sound = true;
		Global.ads = true;
		// Clears the store state so a test that paid or set up the store leaves no purchase
		// behind.
		IAP.init = false;
		IAP.m_StoreController = null;
		UnityPurchasing.paying = false;
		Example.Start ();
	}
	/// <summary>
	/// Redirects Console.Out into a buffer, runs the commands in order, then returns everything
	/// they printed, such as "request:" or "audio:" lines.
	/// </summary>
	private static string Do (params string[] commands)
	{
		TextWriter console = Console.Out;
		StringWriter printed = new StringWriter ();
		Console.SetOut (printed);
		foreach (string c in commands) {
			Example.Command (c);
		}
		Console.SetOut (console);
		return printed.ToString ();
	}
	/// <summary>
	/// Returns the first Text found on the named object or its children, so a button's own label is
	/// matched.
	/// </summary>
	private static string Text (string name)
	{
		return Example.Named (name).GetComponentInChildren<Text> ().text;
	}
	private static bool Shown (string panel)
	{
		return Example.Named (panel).GetComponent<Animator> ().state == "Show";
	}
	/// <summary>
	/// Single throws unless exactly one child image has alpha 0.5, which makes this check both that
	/// one picture is marked and which one it is.
	/// </summary>
	private static string Highlighted (string panel)
	{
		return Example.Named (panel).GetComponentsInChildren<Image> ().Single (i => i.color.a == 0.5f).gameObject.name;
	}
	private static float CameraX (string name)
	{
		return Example.Named (name).position.x;
	}
	/// <summary>
	/// The first location is already owned, so "btLCBUY" selects it at no cost and loads Docks even
	/// with zero money.
	/// </summary>
	private static void ToLevel ()
	{
		Do ("btPLAY", "btLCBUY");
		Assert.Equal ("Docks", Engine.scene);
	}

	[Fact]
	public void MenuStartsWithMusicPricesAndRestoredNoAds ()
	{
		Assert.True (MusicCore.Instance.menuMusic.isPlaying);
		Assert.Equal ("500 Gold $0.99", Text ("500g"));
		UnityPurchasing.paying = true;
		Do ("btSHOP", "no_ads", "btSHOPBACK");
		// Removes the local record of the no-ads purchase, so the menu can only switch ads off
		// again from what the store reports back.
		PlayerPrefs.DeleteKey ("NoAds");
		Global.ads = true;
		ToLevel ();
		Do ("EndLevel", "btLVHOME");
		Assert.Equal ("Menu", Engine.scene);
		Assert.Equal ("remove ads $2.99", Text ("no_ads"));
		Assert.False (Global.ads);
		Assert.Equal (9999, Example.Named ("no_ads").localPosition.x);
	}

	[Fact]
	public void LocationsStepWrapAndBack ()
	{
		// Locations run from index 0 to 5, with the camera at ten times the index. Market (1)
		// gives 10. Two steps back wrap from 0 to Temple (5), giving 50. One step forward wraps to
		// Docks (0), giving 0.
		Do ("btPLAY", "btLCNEXT");
		Assert.True (Shown ("locUI"));
		Assert.Equal ("Market", Example.Named ("locUI").GetComponentsInChildren<Text> () [1].text);
		Assert.Equal ("Night Market", Text ("locationNameLoc"));
		Assert.Equal ("300", Text ("costCounterLoc"));
		Assert.Equal ("buy", Text ("btLCBUY"));
		Assert.Equal ("picture Market", Highlighted ("locUI"));
		Assert.Equal (10, CameraX ("camLoc"));
		Do ("btLCLAST", "btLCLAST");
		Assert.Equal ("Temple", Text ("title"));
		Assert.Equal (50, CameraX ("camLoc"));
		Do ("btLCNEXT");
		Assert.Equal ("select", Text ("btLCBUY"));
		Assert.Null (Example.Named ("costCounterLoc"));
		Assert.Equal (0, CameraX ("camLoc"));
		Do ("btLCBACK");
		Assert.False (Shown ("locUI"));
	}

	[Fact]
	public void LocationIsBoughtOnlyWhenAffordable ()
	{
		// Market costs 300. With 299 the buy does nothing, and with 500 it leaves 200 and saves
		// loc1.
		Do ("money=299", "btPLAY", "btLCNEXT", "btLCBUY");
		Assert.Equal ("Menu", Engine.scene);
		Assert.Equal (299, Global.money);
		Do ("money=500", "btLCBUY");
		Assert.Equal ("Market", Engine.scene);
		Assert.Equal (200, Global.money);
		Assert.Equal (1, PlayerPrefs.GetInt ("loc1"));
		Assert.False (MusicCore.Instance.menuMusic.isPlaying);
		Assert.True (MusicCore.Instance.gameMusic.isPlaying);
	}

	[Fact]
	public void OptionsToggleMusicAndSound ()
	{
		// With music off the volume is 0, and with it back on the volume is 0.75. Sound being off
		// also silences the back button's click.
		Assert.Contains ("toggle btOPMUS: grey\n    toggle btOPSND: grey", Do ("btOPT", "btOPMUS", "btOPSND"));
		Assert.False (Global.music);
		Assert.False (Global.sound);
		Assert.Equal (0, MusicCore.Instance.menuMusic.volume);
		Assert.Contains ("toggle btOPMUS: green", Do ("btOPMUS"));
		Assert.Equal (0.75f, MusicCore.Instance.menuMusic.volume);
		Assert.DoesNotContain ("audio: click", Do ("btOPBACK"));
		Assert.False (Shown ("optUI"));
		Do ("btPLAY", "btLCBUY");
		Assert.True (MusicCore.Instance.gameMusic.isPlaying);
	}

	[Fact]
	public void DeleteSaveBackReturnsToOptionsAndDeleteResets ()
	{
		Do ("money=900", "btPLAY", "btLCNEXT", "btLCBUY");
		Do ("EndLevel", "btLVHOME", "btOPT", "btOPDELETE", "btSVBACK");
		Assert.True (Shown ("optUI"));
		Assert.False (Shown ("saveUI"));
		// A deleted save leaves only the first location owned and removes the saved money key.
		Do ("btOPDELETE", "btSVDELETE");
		Assert.False (Shown ("saveUI") || Shown ("optUI"));
		Assert.Equal (0, Global.money);
		Assert.Equal (new[] { 1, 0, 0, 0, 0, 0 }, Global.locOwn);
		Assert.False (PlayerPrefs.HasKey ("money"));
		Do ("btPLAY");
		Assert.True (Shown ("locUI"));
	}

	[Fact]
	public void TutorialOpensAndCloses ()
	{
		Do ("btTUT");
		Assert.True (Shown ("tutUI"));
		Do ("btTUTBACK");
		Assert.False (Shown ("tutUI"));
	}

	[Fact]
	public void StoreAnswersUnpaidUnlessTheTestPays ()
	{
		// Without paying, the store declines every product, so neither money nor the ads flag
		// changes.
		Assert.Contains ("declined", Do ("btSHOP", "5000g", "no_ads"));
		Assert.Equal (0, Global.money);
		Assert.True (Global.ads);
		UnityPurchasing.paying = true;
		Do ("1000g", "no_ads", "btSHOPBACK");
		Assert.Equal (1000, Global.money);
		Assert.Equal (1000, PlayerPrefs.GetInt ("money"));
		Assert.False (Global.ads);
		Assert.True (IAP.CheckBuyState ("no_ads"));
		Assert.False (Shown ("shopUI"));
	}

	[Fact]
	public void MoreGamesOpensTheStorePage ()
	{
		Assert.Contains ("open: market://details?id=com.example.wavefighter", Do ("btMG"));
	}

	[Fact]
	public void HudFollowsLivesScoreAndRage ()
	{
		ToLevel ();
		// The rage bar is 290 wide when full: 0.5 gives 145, and 3 is held at the full 290.
		Do ("lives=2", "UpdateLives", "score=50", "money=7", "UpdateScore", "rage=0.5");
		Assert.Equal (2, Example.Named ("heart").GetComponentsInChildren<Image> ().Length);
		Assert.Equal ("50", Text ("scoreCounter"));
		Assert.Equal ("7", Text ("moneyCounter"));
		Assert.Equal (145, Example.Named ("rageLine").GetComponent<Image> ().rectTransform.sizeDelta.x);
		Do ("rage=3");
		Assert.Equal (290, Example.Named ("rageLine").GetComponent<Image> ().rectTransform.sizeDelta.x);
	}

	[Fact]
	public void EndLevelKeepsTheBestScoreAndShowsOneAdAtGameOver ()
	{
		int ads = Advertisement.shown;
		// From Docks, stepping back twice wraps to Temple (5) and then reaches Rooftops (4), which
		// the 1500 money can buy.
		Do ("money=1500", "btPLAY", "btLCLAST", "btLCLAST", "btLCBUY");
		Assert.DoesNotContain ("type=4", Do ("score=80", "EndLevel"));
		Assert.True (Shown ("levelUI"));
		Assert.Equal ("Rooftops", Text ("title"));
		Assert.Equal ("picture Rooftops", Highlighted ("levelUI"));
		Assert.Equal (0, Example.Named ("levelUI").GetComponentsInChildren<Image> () [8].color.a);
		Assert.Equal ("80", Text ("scoreCounterLevel"));
		Assert.Equal ("next wave", Text ("btLVRST"));
		Assert.Equal (80, PlayerPrefs.GetInt ("hs"));
		// At game over, two EndLevel commands still send one score request with type=4 and show
		// one ad. The saved best stays 80 because 30 is lower.
		string printed = Do ("score=30", "lives=0", "EndLevel", "EndLevel");
		Assert.Equal (ads + 1, Advertisement.shown);
		Assert.Single (printed.Split ('\n'), l => l.Contains ("score=30&type=4"));
		Assert.Equal ("restart", Text ("btLVRST"));
		Assert.Equal (80, PlayerPrefs.GetInt ("hs"));
		Global.ads = false;
		// With ads switched off, a later game over shows no further ad.
		Do ("btLVRST", "lives=0", "EndLevel");
		Assert.Equal (ads + 1, Advertisement.shown);
	}

	[Fact]
	public void RestartReloadsAfterHalfASecondAndGameOverResets ()
	{
		ToLevel ();
		Do ("score=40", "lives=0", "EndLevel");
		Example.Named ("btLVRST").GetComponent<Buttonx> ().OnPointerClick (null);
		// At 0.45 seconds after the click nothing has reset yet, and by 0.6 seconds lives and
		// score are back to their starting values.
		Engine.Step (0.4f);
		Engine.Step (0.05f);
		Assert.Equal (0, Global.lives);
		Engine.Step (0.1f);
		Engine.Step (0.05f);
		Assert.Equal (3, Global.lives);
		Assert.Equal (0, Global.score);
		// ResetGame with lives left reloads the scene but keeps the score.
		Assert.Contains ("scene: Docks loaded", Do ("score=10", "lives=1", "ResetGame"));
		Assert.Equal (10, Global.score);
	}

	[Fact]
	public void PauseRaisesEventsTogglesAndGoesHome ()
	{
		ToLevel ();
		Assert.Contains ("event: OnPauseOn", Do ("btPS"));
		Assert.True (Shown ("pauseUI"));
		Do ("btPSMUS", "btPSSND");
		Assert.False (Global.music || Global.sound);
		Assert.Equal (0, MusicCore.Instance.gameMusic.volume);
		Assert.Contains ("event: OnPauseOff", Do ("btPSRES"));
		Assert.NotNull (Example.Named ("btPS"));
		Do ("btPS", "btPSHOME");
		Assert.Equal ("Menu", Engine.scene);
		Assert.False (MusicCore.Instance.gameMusic.isPlaying);
	}

	[Fact]
	public void WeaponShopWrapsBuysAndEquips ()
	{
		ToLevel ();
		// Stepping back from the first weapon wraps to Claymore. After three steps forward, Stick
		// is shown.
		Do ("money=120", "EndLevel", "btLVSHOP", "btSLAST");
		Assert.Equal ("Claymore", Text ("weaponNameShop"));
		Assert.Equal (190, CameraX ("camShop"));
		Do ("btSBUY", "btSNEXT", "btSNEXT", "btSNEXT");
		Assert.Equal ("Stick", Text ("weaponNameShop"));
		Assert.Equal (20, CameraX ("camShop"));
		Do ("btSBUY", "btSLAST", "btSBUY");
		Assert.Equal ("Docks", Engine.scene);
		// After the buys and the reload of Docks, 100 of the 120 money has been spent and weapon 1
		// is saved and equipped.
		Assert.Equal (20, Global.money);
		Assert.Equal (1, Global.equip);
		Assert.Equal (1, PlayerPrefs.GetInt ("weapon1"));
		// On an owned weapon, buy only equips it and stays on the level panel.
		Do ("EndLevel", "btLVSHOP", "btSBUY");
		Assert.Equal (0, Global.equip);
		Assert.True (Shown ("levelUI"));
		Assert.Equal (0, PlayerPrefs.GetInt ("equip"));
	}

	[Fact]
	public void LocationsInALevelRestartThere ()
	{
		ToLevel ();
		// Buying Market from a level costs 300 (400 to 100) and starts it with full lives and a
		// zero score.
		Do ("money=400", "score=60", "lives=1", "EndLevel", "btLVLOC", "btLCNEXT", "btLCBUY");
		Assert.Equal ("Market", Engine.scene);
		Assert.Equal (100, Global.money);
		Assert.Equal (3, Global.lives);
		Assert.Equal (0, Global.score);
	}

	[Fact]
	public void HighScoresComeFromThisDeviceAndTheScoresServer ()
	{
		// Port 0 lets the system pick a free port. Making the listener the default proxy sends
		// every WWW request to the local scores server.
		TcpListener listener = new TcpListener (IPAddress.Loopback, 0);
		listener.Start ();
		Thread server = new Thread (() => ScoresServer.Serve (listener));
		// Marked as a background thread so the endless server loop cannot keep the test run open.
		server.IsBackground = true;
		server.Start ();
		HttpClient.DefaultProxy = new WebProxy ("http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port);
		ToLevel ();
		Do ("score=25", "EndLevel", "btLVHS");
		// The first number is this device's best and the second comes from the server. The server
		// only gets 70 after a game over, and before that it answers 0.
		Assert.Equal (new[] { "25", "0" }, Example.Named ("hsUI").GetComponentsInChildren<Text> ().Take (2).Select (t => t.text));
		Do ("btHSBACK", "score=70", "lives=0", "EndLevel");
		Do ("btLVHS");
		Assert.Equal (new[] { "70", "70" }, Example.Named ("hsUI").GetComponentsInChildren<Text> ().Take (2).Select (t => t.text));
		Do ("btHSBACK");
		Assert.True (Shown ("levelUI"));
	}

	[Fact]
	public void PurchasesSurviveANewStart ()
	{
		Do ("money=700", "btPLAY", "btLCNEXT", "btLCBUY");
		// Reloading from prefs keeps the bought location and the 400 money left after paying 300.
		Global.NewSave ();
		Example.Start ();
		Assert.Equal (400, Global.money);
		Assert.Equal (1, Global.locOwn [1]);
	}
}
