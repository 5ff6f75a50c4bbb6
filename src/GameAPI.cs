using UnityEngine;

public class GameAPI : MonoBehaviour
{
	public static GameAPI Instance = null;

	private void Awake ()
	{
		Instance = this;
		DontDestroyOnLoad (gameObject);
		LoadSaveData ();
	}
	public void MakeSaveData ()
	{
		PlayerPrefs.SetInt ("money", Global.money);
		PlayerPrefs.SetInt ("equip", Global.equip);
		for (int i = 0; i < Global.locOwn.Length; i++) {
			PlayerPrefs.SetInt ("loc" + i, Global.locOwn [i]);
		}
		for (int i = 0; i < Global.weaponOwn.Length; i++) {
			PlayerPrefs.SetInt ("weapon" + i, Global.weaponOwn [i]);
		}
	}
	private void LoadSaveData ()
	{
		if (PlayerPrefs.HasKey ("money") == false) {
			return;
		}
		Global.money = PlayerPrefs.GetInt ("money");
		Global.equip = PlayerPrefs.GetInt ("equip");
		for (int i = 0; i < Global.locOwn.Length; i++) {
			Global.locOwn [i] = PlayerPrefs.GetInt ("loc" + i);
		}
		for (int i = 0; i < Global.weaponOwn.Length; i++) {
			Global.weaponOwn [i] = PlayerPrefs.GetInt ("weapon" + i);
		}
	}
	public void DeleteSave ()
	{
		PlayerPrefs.DeleteKey ("money");
		PlayerPrefs.DeleteKey ("equip");
		for (int i = 0; i < Global.locOwn.Length; i++) {
			PlayerPrefs.DeleteKey ("loc" + i);
		}
		for (int i = 0; i < Global.weaponOwn.Length; i++) {
			PlayerPrefs.DeleteKey ("weapon" + i);
		}
		Global.NewSave ();
	}
}
