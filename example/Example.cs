// Does Unity's part and no more: builds each scene's objects as the scene would hold them, clicks the
// buttons named on standard input, runs frames on the Unity stand-in and prints what a player would see.
using System;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Example
{
	private static GameObject root = null;
	private static AudioSource click = null;

	public static void Main (string[] args)
	{
		if (args.Length > 0) {
			HttpClient.DefaultProxy = new WebProxy (args [0]);
		}
		Start ();
		string line = null;
		while ((line = Console.ReadLine ()) != null) {
			if (line.Trim ().Length > 0) {
				Command (line.Trim ());
			}
		}
	}
	// The first scene: what it holds and keeps across scenes, then the menu.
	public static void Start ()
	{
		Application.identifier = "com.example.wavefighter";
		UnityPurchasing.prices ["500g"] = "$0.99";
		UnityPurchasing.prices ["1000g"] = "$1.99";
		UnityPurchasing.prices ["2500g"] = "$3.99";
		UnityPurchasing.prices ["5000g"] = "$6.99";
		UnityPurchasing.prices ["no_ads"] = "$2.99";
		Engine.sceneBuilder = Build;
		GameObject first = new GameObject ("first scene");
		MusicCore music = first.AddComponent<MusicCore> ();
		music.menuMusic = Obj ("menu music", first).AddComponent<AudioSource> ();
		music.gameMusic = Obj ("game music", first).AddComponent<AudioSource> ();
		first.AddComponent<GameAPI> ();
		first.AddComponent<IAP> ();
		Engine.Step (0);
		SceneManager.LoadScene ("Menu");
		Run ();
		Show ();
	}
	public static void Command (string line)
	{
		Console.WriteLine ("> " + line);
		string[] parts = line.Split ('=');
		FieldInfo field = typeof (Global).GetField (parts [0]);
		MethodInfo method = typeof (UITool).GetMethod (line);
		Transform named = Named (line);
		if (parts.Length == 2 && field != null) {
			field.SetValue (null, Convert.ChangeType (parts [1], field.FieldType, CultureInfo.InvariantCulture));
		} else if (named != null && named.GetComponent<Buttonx> () != null) {
			named.GetComponent<Buttonx> ().OnPointerClick (new PointerEventData ());
		} else if (method != null && Named ("UITool") != null) {
			method.Invoke (Named ("UITool").GetComponent<UITool> (), null);
		} else {
			Console.WriteLine ("unknown or not on screen: " + line);
		}
		Run ();
		Show ();
	}
	// Two seconds of game time.
	public static void Run ()
	{
		for (int i = 0; i < 40; i++) {
			Engine.Step (0.05f);
		}
	}
	// An active object of the scene by name.
	public static Transform Named (string name)
	{
		return root.GetComponentsInChildren<Transform> ().FirstOrDefault (t => t.gameObject.name == name);
	}
	public static void Show ()
	{
		Console.WriteLine ("scene " + Engine.scene);
		foreach (Animator a in root.GetComponentsInChildren<Animator> ().Where (a => a.state == "Show")) {
			Console.WriteLine ("  panel " + a.gameObject.name + ": " + string.Join (" | ", a.GetComponentsInChildren<Text> ().Select (t => t.text)));
			foreach (Image i in a.GetComponentsInChildren<Image> ().Where (i => i.color.a == 0.5f)) {
				Console.WriteLine ("    highlighted: " + i.gameObject.name);
			}
			foreach (Buttonx b in a.GetComponentsInChildren<Buttonx> ()) {
				Image[] images = b.GetComponentsInChildren<Image> ();
				if (images.Length == 3) {
					Console.WriteLine ("    toggle " + b.gameObject.name + ": " + (images [1].color.g > images [1].color.r + 0.1f ? "green" : "grey"));
				}
				if (b.transform.localPosition.x >= 9999) {
					Console.WriteLine ("    moved off screen: " + b.gameObject.name);
				}
			}
		}
		if (Named ("scoreCounter") != null) {
			Console.WriteLine ("  hud: score " + Named ("scoreCounter").GetComponent<Text> ().text + ", money " + Named ("moneyCounter").GetComponent<Text> ().text
				+ ", hearts " + Named ("heart").GetComponentsInChildren<Image> ().Length + ", rage bar " + Named ("rageLine").GetComponent<Image> ().rectTransform.sizeDelta.x
				+ (Named ("btPS") != null ? ", pause button" : ""));
		}
		foreach (CameraLoc c in root.GetComponentsInChildren<CameraLoc> ()) {
			Console.WriteLine ("  camera " + c.gameObject.name + " at x " + c.transform.position.x);
		}
		MusicCore m = MusicCore.Instance;
		Console.WriteLine ("  money " + Global.money + ", lives " + Global.lives + ", score " + Global.score + "; menu music " + Music (m.menuMusic) + ", game music " + Music (m.gameMusic));
	}
	private static string Music (AudioSource a)
	{
		return a.isPlaying ? "at " + a.volume : "off";
	}

	private static void Build (string scene)
	{
		root = new GameObject (scene);
		click = Obj ("click", root).AddComponent<AudioSource> ();
		if (scene == "Menu") {
			BuildMenu ();
		} else if (Global.loc.Contains (scene)) {
			BuildLevel ();
		} else {
			Console.WriteLine ("no such scene: " + scene);
		}
	}
	private static void BuildMenu ()
	{
		Buttons (Obj ("menu", root), "btPLAY", "btMG", "btOPT", "btHS", "btACHV", "btTUT", "btSHOP");
		LocPanel ();
		GameObject opt = Panel ("optUI");
		Toggles (opt, "btOPMUS", "btOPSND");
		Buttons (opt, "btOPDELETE", "btOPBACK");
		GameObject tut = Panel ("tutUI");
		Label ("how to play", tut, "fight each wave; a full rage bar hits harder");
		Buttons (tut, "btTUTBACK");
		GameObject save = Panel ("saveUI");
		Label ("question", save, "delete the save?");
		Buttons (save, "btSVDELETE", "btSVBACK");
		Buttons (Panel ("shopUI"), "500g", "1000g", "2500g", "5000g", "no_ads", "btSHOPBACK");
		Camera<CameraLoc> ("camLoc", 0, 20, 50);
		Wire (Obj ("UIToolMenu", root).AddComponent<UIToolMenu> ());
	}
	private static void BuildLevel ()
	{
		GameObject hud = Obj ("hud", root);
		Label ("scoreCounter", hud, "");
		Label ("moneyCounter", hud, "");
		Picture ("rageLine", hud);
		GameObject heart = Obj ("heart", hud);
		for (int i = 0; i < 3; i++) {
			Picture ("heart icon", heart);
		}
		Buttons (hud, "btPS");
		GameObject level = TitledPanel ("levelUI", "wave over");
		Label ("scoreCounterLevel", level, "");
		Label ("moneyCounterLevel", level, "");
		Buttons (level, "btLVRST", "btLVSHOP", "btLVHS", "btLVLOC", "btLVHOME");
		GameObject shop = Panel ("shopUI");
		Label ("weaponNameShop", shop, "");
		Label ("moneyCounterShop", shop, "");
		Buttons (shop, "btSBUY", "btSNEXT", "btSLAST", "btSBACK");
		Label ("costCounterShop", shop, "");
		GameObject pause = Panel ("pauseUI");
		Buttons (pause, "btPSRES", "btPSHOME");
		Toggles (pause, "btPSMUS", "btPSSND");
		LocPanel ();
		GameObject hs = Panel ("hsUI");
		Label ("best here", hs, "");
		Label ("world record", hs, "");
		Buttons (hs, "btHSBACK");
		Camera<CameraLoc> ("camLoc", 0, 20, 50);
		Camera<CameraShop> ("camShop", 0, 190);
		UITool ui = Obj ("UITool", root).AddComponent<UITool> ();
		Wire (ui);
		ui.rec = hs.GetComponentsInChildren<Text> ().Take (2).ToArray ();
		ui.OnPauseOn += u => Console.WriteLine ("event: OnPauseOn");
		ui.OnPauseOff += u => Console.WriteLine ("event: OnPauseOff");
	}
	// costCounterLoc, hidden at times, comes after the texts read by index.
	private static void LocPanel ()
	{
		GameObject loc = TitledPanel ("locUI", "locations");
		Label ("locationNameLoc", loc, "");
		Label ("moneyCounterLoc", loc, "");
		Buttons (loc, "btLCBUY", "btLCNEXT", "btLCLAST", "btLCBACK");
		Label ("costCounterLoc", loc, "");
	}

	private static GameObject Obj (string name, GameObject parent)
	{
		GameObject o = new GameObject (name);
		o.transform.parent = parent.transform;
		return o;
	}
	private static void Label (string name, GameObject parent, string text)
	{
		Obj (name, parent).AddComponent<Text> ().text = text;
	}
	private static void Picture (string name, GameObject parent)
	{
		Obj (name, parent).AddComponent<Image> ();
	}
	// Text [1] is the title and Images [3..8] the locations' pictures.
	private static GameObject TitledPanel (string name, string header)
	{
		GameObject panel = Panel (name);
		Label ("header", panel, header);
		Label ("title", panel, "");
		Picture ("score icon", panel);
		Picture ("money icon", panel);
		foreach (string l in Global.loc) {
			Picture ("picture " + l, panel);
		}
		return panel;
	}
	private static GameObject Panel (string name)
	{
		GameObject panel = Obj (name, root);
		panel.AddComponent<Image> ();
		panel.AddComponent<Animator> ();
		return panel;
	}
	private static GameObject Button (string name, GameObject parent)
	{
		GameObject b = Obj (name, parent);
		b.AddComponent<Image> ();
		b.AddComponent<Buttonx> ().clickSound = click;
		return b;
	}
	private static void Buttons (GameObject parent, params string[] names)
	{
		foreach (string name in names) {
			Label ("label", Button (name, parent), name);
		}
	}
	// Images [1] and [2] are the frame and the body.
	private static void Toggles (GameObject parent, params string[] names)
	{
		foreach (string name in names) {
			GameObject b = Button (name, parent);
			Obj ("frame", b).AddComponent<Image> ().color = new Color32 (145, 198, 54, 255);
			Obj ("body", b).AddComponent<Image> ().color = new Color32 (202, 243, 79, 255);
			Label ("label", b, name);
		}
	}
	// Preset positions along x; items stand 10 apart.
	private static void Camera<T> (string name, params float[] xs) where T : CameraLoc, new ()
	{
		T c = Obj (name, root).AddComponent<T> ();
		c.positions = xs.Select (x => new Vector3 (x, 0, -10)).ToArray ();
		c.spacing = 10;
		c.speed = 40;
		c.transform.position = c.positions [0];
	}
	// Hands each public field of a script the object of the same name, as the scene's references do.
	private static void Wire (MonoBehaviour script)
	{
		foreach (FieldInfo f in script.GetType ().GetFields ()) {
			Transform t = Named (f.Name);
			if (t != null && typeof (Component).IsAssignableFrom (f.FieldType)) {
				f.SetValue (script, t.gameObject.GetComponent (f.FieldType));
			} else if (t != null && f.FieldType == typeof (GameObject)) {
				f.SetValue (script, t.gameObject);
			}
		}
	}
}
