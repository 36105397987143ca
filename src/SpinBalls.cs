using UnityEngine;

public class SpinBalls : MonoBehaviour {
	
	public float Speed = 1;
	
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		// Needs a Collider on this object; spins about its bounds centre at 10 degrees per second
		// times Speed.
		transform.RotateAround(transform.GetComponent<Collider>().bounds.center, Vector3.left, 10 * Time.deltaTime * Speed);		
	}
}
