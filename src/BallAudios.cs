using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Voice clips for drawn balls and for the bingo and line announcements.
/// </summary>
public class BallAudios : MonoBehaviour
{
    // A voz de cada bola: o índice é o número da bola - 1.
    public List<AudioClip> BallSound;
    public AudioClip BingoSound;
    public AudioClip LinhaSound;
    public AudioClip LinhaDuplaSound;
}
