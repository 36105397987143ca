/*
 * Holds clips for level-up, notification, coins, bonus and fireworks; it has no playback code of
 * its own.
 */
using UnityEngine;

public class SoundEffects : MonoBehaviour
{
    public AudioClip LevelUp;
    public AudioClip Notification;
    public AudioClip CoinGold;
    public AudioClip CoinXP;
    public AudioClip CoinPlatinum;
    public AudioClip CoinLucky;
    public AudioClip Bonus;
    public AudioClip FireWork;
}
