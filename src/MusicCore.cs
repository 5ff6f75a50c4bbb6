using UnityEngine;

public class MusicCore : MonoBehaviour
{
	public static MusicCore Instance = null;

	public AudioSource menuMusic = null;
	public AudioSource gameMusic = null;
	public bool play = false;

	private void Awake ()
	{
		Instance = this;
		DontDestroyOnLoad (gameObject);
	}
	private static float Volume ()
	{
		if (Global.music == true) {
			return 0.75f;
		}
		return 0;
	}
	public void PlayMenu ()
	{
		SetMenuVolume (Volume ());
		menuMusic.Play ();
	}
	public void StopMenu ()
	{
		menuMusic.Stop ();
	}
	public void PlayGame ()
	{
		SetVolume (Volume ());
		gameMusic.Play ();
		play = true;
	}
	public void StopGame ()
	{
		gameMusic.Stop ();
		play = false;
	}
	public void SetVolume (float volume)
	{
		gameMusic.volume = volume;
	}
	public void SetMenuVolume (float volume)
	{
		menuMusic.volume = volume;
	}
}
