using UnityEngine;
using System.Collections.Generic;

public class SendMessageButtonClick : MonoBehaviour {
	
	public GameObject Target;
	public List<string> Events;
	
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
	
	private void OnClick()
	{
		// Sent in list order; empty Events sends nothing, null throws.
		foreach(var item in Events)
		{
			Target.SendMessage(item);
		}
	}
}
