/*
 * Controls a waiting overlay that is parked off screen, shown at the centre and faded out.
 * SetActive(true) only resets it, inactive at local y = 1000 with full alpha. Show activates it at
 * the origin, and Hide or SetActive(false) fades it in 0.05 steps before deactivating it.
 */
using System.Collections;
using UnityEngine;

public class WhileWait : MonoBehaviour
{
	private bool _show;

	// Use this for initialization
	void Start() {
	
	}
	
	// Update is called once per frame
	void Update() {
	
	}

	public bool IsActive
	{
		get{
			return _show;
		}
	}

	public void SetActive(bool show)
	{
		_show = show;

		if (show)
		{
			gameObject.SetActive(false);
			transform.localPosition = new Vector3(0.0f, 1000f, 0.0f);
			GetComponent<UIPanel>().alpha = 1f;
		}
		else
		{
			// Fading needs a coroutine, so an overlay that is already inactive is left as it is.
			if (gameObject.activeInHierarchy)
				StartCoroutine(HideEffect());

		}
	}

	public void Hide()
	{
		SetActive(false);
	}

	public void Show()
	{
		gameObject.SetActive(true);
		transform.localPosition = Vector3.zero;
	}

	private IEnumerator HideEffect()
	{
		var panel = GetComponent<UIPanel>();

		// A SetActive(true) during the fade ends it, and that call has already reset alpha to 1.
		if (_show)
			yield break;

		if (panel.alpha > 0)
		{
			panel.alpha -= 0.05f;
			yield return new WaitForSeconds(0.00125f);
			StartCoroutine(HideEffect());
		}
		else
		{
			gameObject.SetActive(false);
		}
	}
}
