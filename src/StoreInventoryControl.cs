using UnityEngine;

public class StoreInventoryControl : MonoBehaviour {

	public GameObject UIPowerUp;
	public GameObject UIInventory;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void OnEnable () {
		UIPowerUp.SetActive (true);
		UIInventory.SetActive (true);
	}
	
	/// <summary>
	/// OnDisable also runs while objects are destroyed at teardown, when these references can
	/// already compare as null.
	/// </summary>
	public void OnDisable () {
		if (UIPowerUp != null)
			UIPowerUp.SetActive (false);

		if (UIInventory != null)
			UIInventory.SetActive (false);
	}

}
