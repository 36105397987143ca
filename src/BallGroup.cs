/*
 * Holds a list of ball objects set on the component, with no behaviour of its own.
 */
using System.Collections.Generic;
using UnityEngine;

public class BallGroup : MonoBehaviour
{
    public List<GameObject> Balls;
}
