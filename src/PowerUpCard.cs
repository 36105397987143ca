/*
 * Serializable pairing of an integer Id with one power-up object.
 */
using System;
using UnityEngine;


[Serializable]
public class PowerUpCard
{
    public int Id;
    public GameObject PowerUp;
}
