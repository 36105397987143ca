using UnityEngine;

/// <summary>
/// Holds only a reference to the store's SendMessageButtonClick and has no behaviour of its own.
/// </summary>
public class FakePowerUpStore : MonoBehaviour 
{
    public SendMessageButtonClick StoreSendMessageScript;

	// Use this for initialization
	void Start () 
    {
	
	}
	
	// Update is called once per frame
	void Update () 
    {
	
	}
}
