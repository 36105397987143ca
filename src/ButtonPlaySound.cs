/*
 * On click, plays Clip once through BingoClient.Instance's AudioSource at the user-interface
 * volume; it does nothing when disabled or when Clip is unset.
 */
using UnityEngine;

public class ButtonPlaySound : MonoBehaviour
{
    public AudioClip Clip;

    private void OnClick()
    {
        if (!enabled || Clip == null)
            return;
        BingoClient.Instance.GetComponent<AudioSource>().PlayOneShot(Clip, BingoClient.Instance.SoundUserInterfaceVolume);
    }
}
