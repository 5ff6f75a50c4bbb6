using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class Buttonx : MonoBehaviour, IPointerClickHandler
{
	public event Action<Buttonx> OnClick;

	public AudioSource clickSound = null;

	public void OnPointerClick (PointerEventData eventData)
	{
		if (Global.sound == true && clickSound != null) {
			clickSound.Play ();
		}
		if (OnClick != null) {
			OnClick (this);
		}
	}
}
