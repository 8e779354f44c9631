/*
 * Sets or clears one UI Text's message, reached through the static entity that each Awake
 * overwrites.
 */
using UnityEngine;
using UnityEngine.UI;

public class Writer : MonoBehaviour {
	
	public Text text;

	public static Writer entity;

	void Awake () {
		entity = this;
	}

	void Start () {
		text.text = string.Empty;
	}

	public void ShowMessage (string message) {
		text.text = message;
	}

	public void Hide () {
		text.text = string.Empty;
	}
}
