/*
 * Level-up display. Each frame it writes the player's level Id into the UILabel on its own object.
 * Each time it is enabled, it plays the LevelUp effect at the effect volume, if one is assigned,
 * and shows fireworks.
 */
using UnityEngine;

public class LevelUpLabel : MonoBehaviour
{
    public BingoClient BingoClientScript;

    // Use this for initialization
    void Start () 
    {
	
	}
	
	// Update is called once per frame
	void Update() 
    {
        GetComponent<UILabel>().text = BingoClientScript.Level.Id.ToString();
	}

    void OnEnable()
    {                
        AudioSource audioSourcePlay = BingoClientScript.gameObject.GetComponent<AudioSource>();

        if (BingoClientScript.UIInterfaceScript.SoundEffectsScript.LevelUp != null)
        {
            audioSourcePlay.PlayOneShot(BingoClientScript.UIInterfaceScript.SoundEffectsScript.LevelUp, BingoClientScript.SoundEffectVolume);
        }

        BingoClientScript.UIInterfaceScript.ShowFireWorks(50);
    }
}
