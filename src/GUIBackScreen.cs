/*
 * Shows or hides the back screen by toggling the assigned control's GameObject.
 */
using UnityEngine;

public class GUIBackScreen : MonoBehaviour {
	[SerializeField] private GUIControl control;

	public void ShowBackScreen() {
		control.gameObject.SetActive(true);
	}

	public void HideBackScreen() {
		control.gameObject.SetActive(false);
	}
}
