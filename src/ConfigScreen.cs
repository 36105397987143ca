/*
 * Sound settings panel with four NGUI sliders. When enabled, the sliders load the volumes held by
 * BingoClientScript. Each change plays a preview clip at the new value, stores it in
 * UserPreferences and calls SetAudioVolume.
 */
using UnityEngine;

public class ConfigScreen : MonoBehaviour
{
    public UISlider MusicSlider;
    public UISlider VoiceSlider;
    public UISlider EffectsSlider;
    public UISlider UISlider;

    public BingoClient BingoClientScript;
    public AudioClip ExampleForSoundVolume;

    /// <summary>
    /// Stays true from OnEnable until the next Update, so slider changes triggered by loading the
    /// saved values do not play the preview.
    /// </summary>
    private bool _initializing = true;
        
    public void Close()
    {
        gameObject.SetActive(false);
    }

    void OnEnable()
    {
        _initializing = true;

        MusicSlider.value = BingoClientScript.SoundMusicVolume;
        VoiceSlider.value = BingoClientScript.SoundVoiceVolume;
        EffectsSlider.value = BingoClientScript.SoundEffectVolume;
        UISlider.value = BingoClientScript.SoundUserInterfaceVolume;        
    }

    private void PlayExSound()
    {
        if (_initializing)
            return;

        AudioSource audioSourcePlay = BingoClientScript.gameObject.GetComponent<AudioSource>();

        // UIProgressBar.current is the slider whose change callback is running, so the preview
        // plays at that slider's new value.
        audioSourcePlay.PlayOneShot(ExampleForSoundVolume, UIProgressBar.current.value);
    }

    public void MusicSliderChange()
    {
        PlayExSound(); 
        UserPreferences.SetSoundMusicVolume(UIProgressBar.current.value);        
        BingoClientScript.SetAudioVolume();        
    }

    public void VoiceSliderChange()
    {
        PlayExSound(); 
        UserPreferences.SetSoundVoiceVolume(UIProgressBar.current.value);   
        BingoClientScript.SetAudioVolume();        
    }

    public void EffectsSliderChange()
    {
        PlayExSound(); 
        UserPreferences.SetSoundEffectVolume(UIProgressBar.current.value);   
        BingoClientScript.SetAudioVolume();        
    }

    public void UISliderChange()
    {
        PlayExSound(); 
        UserPreferences.SetSoundUserInterfaceVolume(UIProgressBar.current.value);   
        BingoClientScript.SetAudioVolume();
    }

	// Use this for initialization
	void Start () 
    {

    }
	
	// Update is called once per frame
	void Update() 
    {
        // Clears the loading flag on the first frame after the panel is enabled.
        _initializing = false;
    }
}
