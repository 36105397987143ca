/*
 * Spawns copies of bingo balls in response to BingoClient events. A dropped ball is cloned under
 * RespawPointBalls. A sorted ball is cloned under RespawSortedBalls, frozen, spun and dissolved.
 * The templates are BingoClient's Balls list, matched by BallNumber.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class BingoEngine : MonoBehaviour {

	public BingoClient BingoClientScript;
	
    protected List<GameObject> Balls;
	public Shader DissolveShader;
	public Texture2D DissolvePattern;
	public Color DissolveEmissionColor;
	
	public GameObject RespawPointBalls;
	public GameObject RespawSortedBalls;	
	
	public float DissolveSpeed = 0.1f;
	public float SpinSpeed = 1f;
	
	// Use this for initialization
	void Start () 
	{
		Balls = BingoClientScript.Balls;
		BingoClientScript.OnBallDroped += Dropball;
		BingoClientScript.OnBallSorted += SortedBall;
	}
	
	public void SortedBall(string ball)
	{
	    // Matching uses string equality: an unknown number spawns nothing, and with duplicates the
	    // first match wins.
	    var referenceBall = Balls.FirstOrDefault(b => b.GetComponent<BallScript>().BallNumber == ball);
	    if (referenceBall != null)
	    {
	        var instantiateBall = (GameObject)Object.Instantiate(referenceBall, RespawSortedBalls.transform.position, Quaternion.identity);
	        instantiateBall.transform.parent = RespawSortedBalls.transform;
	        instantiateBall.transform.localPosition = Vector3.zero;
	        instantiateBall.transform.localScale = new Vector3(1, 1, 1);
	        instantiateBall.transform.Rotate(0, 10, 0);

	        // Kinematic keeps physics from moving the displayed ball. The dissolve settings are
	        // copied before Spin and Dissolve so that those calls use this engine's values.
	        instantiateBall.GetComponent<Rigidbody>().isKinematic = true;

	        var script = instantiateBall.GetComponent<BallScript>();

	        script.DissolveEmissionColor = DissolveEmissionColor;
	        script.DissolvePattern = DissolvePattern;
	        script.DissolveShader = DissolveShader;
	        script.DissolveSpeed = DissolveSpeed;

	        script.Spin();

	        script.Dissolve();
	    }
	}
	
	public void Dropball(string ball)
	{
        var referenceBall = Balls.FirstOrDefault(b => b.GetComponent<BallScript>().BallNumber == ball);
        if (referenceBall != null) 
		{
            var instantiateBall = (GameObject)Object.Instantiate(referenceBall, RespawPointBalls.transform.position, Quaternion.identity);
		    // Unlike in SortedBall, the clone keeps the template's physics, scale and rotation.
		    instantiateBall.transform.parent = RespawPointBalls.transform;    
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
	}
}
