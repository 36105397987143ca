/*
 * Serializable holder pairing X and Y values with two scene objects.
 */
using System;
using UnityEngine;

[Serializable]
public class FrameNumber
{
    public int X;
    public int Y;
    public GameObject NumberBackgroundParent;
    public GameObject NumberGameObject;
}
