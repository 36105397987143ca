using UnityEngine;

public class OutOfFounds : MonoBehaviour
{
	// Use this for initialization
	void Start()
	{
	
	}
	
	// Update is called once per frame
	void Update()
	{
	
	}

	/// <summary>
	/// Only deactivates the object; nothing else is reset, so SetActive(true) shows it again as it
	/// was.
	/// </summary>
	public void Hide()
	{
		gameObject.SetActive(false);
	}
}
