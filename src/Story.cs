using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;
using System.Collections.Generic;
using DG.Tweening;

/// <summary>
/// Drives the timed caption sequence and start-up fades; Awake publishes the last created instance
/// as Story.entity.
/// </summary>
public class Story : MonoBehaviour {
	[System.Serializable]
	public class Dialogue {
		public string name;				// Name of displayed text
		public float fadeTime = 0;		// Fade duration to start
		public bool useButton = false;	// should the player be allowed to skip with the button
		public string eventName;		// if some actions should be called
		public bool end = false;		// should this be last dialogue element
		public float timeToStart = 1f;	// Time untill this dialogue element apears
		public float timeToEnd = 1f;	// Time untill this dialogue element fades
	}
	
	public bool pressToAdvanceStory = false;		// allow player to advance story pressing btn

	public static Story entity;						// Self instance

	public Text storyText;							// story text

	public bool skipIntro = false;					// enable for dev
	
	[Header("Splash")]
	public bool pressToEndSplash = false;			// allow player to advance splash pressing btn
	public float splashFadeOutStart;				// splash fadeout
	public float splashFadeOutDuration;				// and duartion
	
	static bool hasRepeated = false;

	public Dialogue[] dialogues;			// story elements

	Vector3 startPos;

	public Image splashScreen;				// Image on top
	public Image blackScreen;
	
	float startTime = 0;				// Measure time for Stats

	float endTime = 0;				// Enf time for Stats

	public Text statsText;					// Gameplay stats
	public Text helpText;
	string helpTextText;
	bool helpOn;

	public bool fadeSound = true;
	public float maxVolume = 1f;

	void Awake () {
		entity = this;
	}

	void Start () {
		Cursor.visible = false;
		Cursor.lockState = CursorLockMode.Locked;

		if(storyText) {
			storyText.text = string.Empty;
		}

		StartCoroutine(SoundFadeIn());
		StartCoroutine(Fadeout());
	}

	IEnumerator SoundFadeIn () {
		yield return new WaitForSeconds(0.2f);
		if(fadeSound) {
			// Volume rises by deltaTime per frame, so from 0 reaching a maxVolume of 1 takes about
			// one second; the final assignment clamps any overshoot.
			while(AudioListener.volume < maxVolume) {
				AudioListener.volume += Time.deltaTime;
				yield return null;
			}
			AudioListener.volume = maxVolume;
		}
	}

	IEnumerator Fadeout () {
		// Waits two frames before the delay so the splash fade starts after start-up frames rather
		// than on the first one.
		yield return null;
		yield return null;
		yield return new WaitForSeconds(splashFadeOutStart);
		if(splashScreen) {
			splashScreen.CrossFadeAlpha(0f, splashFadeOutDuration, false);
		}
	}

	public void StartSequenceByEventName (string eventName) {
				
		for(int i = 0; i< dialogues.Length; i++) {
			if(dialogues[i].eventName == eventName) {
				StartSequence(i);
				return;
			}
		}
		
		Debug.Log("Sequence with eventName " + eventName + " not found");
	}

	public void StartSequence (int i) {
		// Stopping all coroutines also stops the sound fade-in and splash fade if they are still
		// running.
		StopAllCoroutines();
		StartCoroutine(Sequence(i));
	}

	public void StopSequence () {
		StopAllCoroutines();
	}

	IEnumerator Sequence (int i) {

		while(i < dialogues.Length) {
			
			// Hides the text instantly so each element starts invisible; the fade-in shows it, at
			// once with fadeTime 0.
			storyText.CrossFadeAlpha(0f, 0f, true);
			yield return new WaitForSeconds(dialogues[i].timeToStart);
			
			storyText.CrossFadeAlpha(1f, dialogues[i].fadeTime, false);
			
			storyText.text = dialogues[i].name;
			yield return new WaitForSeconds(dialogues[i].timeToEnd);

			if(dialogues[i].fadeTime != 0) {
				storyText.CrossFadeAlpha(0f, dialogues[i].fadeTime, false);
				yield return new WaitForSeconds(dialogues[i].fadeTime);
			}

			storyText.text = string.Empty;

			DoEvent(dialogues[i].eventName );

			// Without an end flag the sequence plays every following element to the end of the
			// array.
			if(dialogues[i].end) {
				break;
			}

			i++;
		}

	}

	public void Started () {
		startTime = Time.realtimeSinceStartup;
	}

	void DoEvent (string eventName) {

		// Only an empty string is skipped here; a null eventName goes on.
		if(eventName == string.Empty) {
			return;
		}
	}

	void Update () {
		// Escape frees the cursor, but nothing here locks it again.
		if(Input.GetKeyDown(KeyCode.Escape)) {
			Cursor.visible = true;
			Cursor.lockState = CursorLockMode.None;
		}
	}

}
