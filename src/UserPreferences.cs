/*
 * Keeps four sound volumes in PlayerPrefs under fixed keys. Start calls InitializeUserPreferences,
 * which writes defaults only for missing keys: 1 for interface, effects and voice, and 0.05 for
 * music. Each getter writes the same default when its key is absent, so reads work before
 * initialization. Each setter writes and saves at once.
 */
using UnityEngine;

public class UserPreferences : MonoBehaviour
{
	/// <summary>
	/// Keys that already exist are left alone, so volumes set earlier survive; one Save covers all
	/// four writes.
	/// </summary>
	public static void InitializeUserPreferences() {
		if(!PlayerPrefs.HasKey("SoundUserInterfaceVolume")) {
			PlayerPrefs.SetFloat("SoundUserInterfaceVolume", 1f);
		}
		
		if(!PlayerPrefs.HasKey("SoundMusicVolume")) {
			PlayerPrefs.SetFloat("SoundMusicVolume", 0.05f);
		}
		
		if(!PlayerPrefs.HasKey("SoundEffectVolume")) {
			PlayerPrefs.SetFloat("SoundEffectVolume", 1f);
		}

		if(!PlayerPrefs.HasKey("SoundVoiceVolume")) {
			PlayerPrefs.SetFloat("SoundVoiceVolume", 1f);
		}

		// Saves data to disk
		PlayerPrefs.Save();
	}
	
	public static float GetSoundUserInterfaceVolume() {
		if(!PlayerPrefs.HasKey("SoundUserInterfaceVolume")) {
			PlayerPrefs.SetFloat("SoundUserInterfaceVolume", 1f);
			
			// Saves data to disk
			PlayerPrefs.Save();
		}
		
		// The key is certain to exist here because of the check above.
		return PlayerPrefs.GetFloat("SoundUserInterfaceVolume");
	}
	
	public static float GetSoundMusicVolume() {
		if(!PlayerPrefs.HasKey("SoundMusicVolume")) {
			PlayerPrefs.SetFloat("SoundMusicVolume", 0.05f);
			
			// Saves data to disk
			PlayerPrefs.Save();
		}
		
		return PlayerPrefs.GetFloat("SoundMusicVolume");
	}
	
	public static float GetSoundEffectVolume() {
		if(!PlayerPrefs.HasKey("SoundEffectVolume")) {
			PlayerPrefs.SetFloat("SoundEffectVolume", 1f);
			
			// Saves data to disk
			PlayerPrefs.Save();
		}
		
		return PlayerPrefs.GetFloat("SoundEffectVolume");
	}

	public static float GetSoundVoiceVolume() {
		if(!PlayerPrefs.HasKey("SoundVoiceVolume")) {
			PlayerPrefs.SetFloat("SoundVoiceVolume", 1f);
			
			// Saves data to disk
			PlayerPrefs.Save();
		}
		
		return PlayerPrefs.GetFloat("SoundVoiceVolume");
	}
	
	/// <summary>
	/// The value is stored as given; this method applies no range check.
	/// </summary>
	public static void SetSoundUserInterfaceVolume(float value) {
		PlayerPrefs.SetFloat("SoundUserInterfaceVolume", value);
		
		// Saves data to disk
		PlayerPrefs.Save();
	}
	
	public static void SetSoundMusicVolume(float value) {
		PlayerPrefs.SetFloat("SoundMusicVolume", value);
		
		// Saves data to disk
		PlayerPrefs.Save();
	}
	
	public static void SetSoundEffectVolume(float value) {
		PlayerPrefs.SetFloat("SoundEffectVolume", value);
		
		// Saves data to disk
		PlayerPrefs.Save();
	}
	
	public static void SetSoundVoiceVolume(float value) {
		PlayerPrefs.SetFloat("SoundVoiceVolume", value);
		
		// Saves data to disk
		PlayerPrefs.Save();
	}
	
	/// <summary>
	/// Runs on component start so all four keys exist before other code reads them.
	/// </summary>
	void Start () {
		InitializeUserPreferences();
	}
	
	// Update is called once per frame
	void Update () {
	}
}
