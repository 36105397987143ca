/*
 * Drives the four-step store panel: parking it off screen, sliding it in with one step visible,
 * and fading it out. SetActive(true) resets the panel and every step to a fixed pose and leaves
 * the panel inactive. A ShowStep call then activates it, slides it down to StoreYPosition through
 * SlowMoveEffect and leaves only that step visible. SetActive(false) hides the power-up and
 * inventory views and starts a fade that ends by deactivating the panel. Product and inventory
 * data are only stored here.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StoreParentControl : MonoBehaviour {
	const float StoreYPosition = -290.2894f;

	public GameObject StoreStep01;
	public GameObject StoreStep02;
	public GameObject StoreStep03;
	public GameObject StoreStep04;
	public GameObject UIPowerUp;
	public GameObject UIInventory;

	/// <summary>
	/// Holds the last value passed to SetActive. IsActive reports this value, not whether the
	/// object is active.
	/// </summary>
	private bool _show;
	private ProductResponse _productResponse;
	private List<InventoryItem> _inventoryItems;


	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void ProductsRecieved(ProductResponse productResponse)
	{
		_productResponse = productResponse;
	}

	public void InventoryRecieved(List<InventoryItem> inventoryItems)
	{
		_inventoryItems = inventoryItems;
	}

	public bool IsActive{
		get{
			return _show;
		}
	}

	public void SetActive(bool show) {
		_show = show;

		if (show) {
			// Showing only prepares the panel: it stays inactive and parked at local y = 1000
			// until a ShowStep call.
			gameObject.SetActive (false);
			StoreStep01.SetActive (false);
			StoreStep02.SetActive (false);
			StoreStep03.SetActive (false);
			StoreStep04.SetActive (false);
			transform.localPosition = new Vector3 (0.0f, 1000f, 0.0f);
			UIPowerUp.SetActive (false);
			UIInventory.SetActive (false);

			GetComponent<UIPanel> ().alpha = 1f;
	
			// Every step gets the same pose, 260 units right with a 10° turn about y at unit
			// scale, so each one starts from a known state.
			StoreStep01.transform.localPosition = new Vector3 (260f, 0f, 0f);
			StoreStep01.transform.localRotation = Quaternion.Euler (0f, 10f, 0f);
			StoreStep01.transform.localScale = new Vector3 (1f, 1f, 1f);

			StoreStep02.transform.localPosition = new Vector3 (260f, 0f, 0f);
			StoreStep02.transform.localRotation = Quaternion.Euler (0f, 10f, 0f);
			StoreStep02.transform.localScale = new Vector3 (1f, 1f, 1f);

			StoreStep03.transform.localPosition = new Vector3 (260f, 0f, 0f);
			StoreStep03.transform.localRotation = Quaternion.Euler (0f, 10f, 0f);
			StoreStep03.transform.localScale = new Vector3 (1f, 1f, 1f);

			StoreStep04.transform.localPosition = new Vector3 (260f, 0f, 0f);
			StoreStep04.transform.localRotation = Quaternion.Euler (0f, 10f, 0f);
			StoreStep04.transform.localScale = new Vector3 (1f, 1f, 1f);

		} else {

			UIPowerUp.SetActive(false);
			UIInventory.SetActive(false);
			StartCoroutine (HideEffect ());
		}
	}

	public void ShowStep01() {
		gameObject.SetActive (true);
		// The current spot, such as the parked y = 1000 position, becomes the slide's starting
		// point.
		gameObject.GetComponent<SlowMoveEffect>().StartPosition = gameObject.transform.position;
		transform.localPosition = new Vector3(0.0f, StoreYPosition, 0.0f);
		// Non-invert mode takes the position just set as the rest point, jumps back to
		// StartPosition and eases down to StoreYPosition. If a slide is already running, the
		// earlier rest point is kept.
		gameObject.GetComponent<SlowMoveEffect>().StartMove(false, false);

		StoreStep01.SetActive (true);
		StoreStep02.SetActive (false);
		StoreStep03.SetActive (false);
		StoreStep04.SetActive (false);
	}

	public void ShowStep02() {
		gameObject.SetActive (true);
		gameObject.GetComponent<SlowMoveEffect>().StartPosition = gameObject.transform.position;
		transform.localPosition = new Vector3(0.0f, StoreYPosition, 0.0f);
		gameObject.GetComponent<SlowMoveEffect>().StartMove(false, false);

		StoreStep01.SetActive (false);
		StoreStep02.SetActive (true);
		StoreStep03.SetActive (false);
		StoreStep04.SetActive (false);
	}

	public void ShowStep03() {
		gameObject.SetActive (true);
		gameObject.GetComponent<SlowMoveEffect>().StartPosition = gameObject.transform.position;
		transform.localPosition = new Vector3(0.0f, StoreYPosition, 0.0f);
		gameObject.GetComponent<SlowMoveEffect>().StartMove(false, false);

		StoreStep01.SetActive (false);
		StoreStep02.SetActive (false);
		StoreStep03.SetActive (true);
		StoreStep04.SetActive (false);
	}

	public void ShowStep04() {
		gameObject.SetActive (true);
		gameObject.GetComponent<SlowMoveEffect>().StartPosition = gameObject.transform.position;
		transform.localPosition = new Vector3(0.0f, StoreYPosition, 0.0f);
		gameObject.GetComponent<SlowMoveEffect>().StartMove(false, false);

		StoreStep01.SetActive (false);
		StoreStep02.SetActive (false);
		StoreStep03.SetActive (false);
		StoreStep04.SetActive (true);
	}

	private IEnumerator HideEffect()
	{
		var panel = GetComponent<UIPanel>();

		// A SetActive(true) during the fade stops it, and that call has already set alpha back to
		// 1.
		if(_show)
			yield break;
		
		if ( panel.alpha > 0) {
			// Each pass removes 0.05 alpha, so a full fade takes 20 passes. The 0.00125 s wait is
			// shorter than a frame, so this comes to about one pass per frame.
			panel.alpha -= 0.05f;
			yield return new WaitForSeconds (0.00125f);
			StartCoroutine (HideEffect ());
		}
		else
		{
			gameObject.SetActive (false);
		}
	}

}
