/*
 * Shows a prize banner for a fixed time and then fades it out. Banners are taken one at a time
 * from a PrizeUIQueueManager. Active queues the banner, and the manager later calls StartAfter.
 * StartAfter turns the banner on at full opacity, runs an optional fill animation and schedules
 * Hide, which fades the panel and then deactivates it.
 */
using System.Collections;
using UnityEngine;

public class PrizeUIControl : MonoBehaviour
{
	public PrizeUIQueueManager PrizeUIQueueManager;

	public float MaxTimeSeconds = 1;

	public float MaxTimeToHide = 0.5f;
	public float Interval = 0.05f;

	private UIPanel _panel;

	public UISprite ShowFillEfect;

	public void Active()
	{
		// A banner already on screen is not queued again.
		if (gameObject.activeInHierarchy)
			return;

		PrizeUIQueueManager.PutOnQueue(this);
	}

	public void StartAfter()
	{
		if (gameObject.activeInHierarchy)
			return;

		 gameObject.SetActive(true);
			_panel = GetComponent<UIPanel>();

		if (this._panel != null)
			_panel.alpha = 1;

		if (ShowFillEfect != null)
		{
			ShowFillEfect.fillAmount = 0;
			// The fill adds 0.2 every 0.05 s, so it is full after five steps, about a quarter
			// second.
			StartCoroutine(FillEfect());
		}

		// SetActive(true) still leaves the object inactive in the hierarchy when a parent is off,
		// and coroutines cannot start then.
		if (gameObject.activeInHierarchy)
			StartCoroutine(Close(MaxTimeSeconds));
	}

	private IEnumerator Close(float seconds)
	{
		yield return new WaitForSeconds(seconds);
		Hide();
	}

	private IEnumerator FillEfect()
	{
		yield return new WaitForSeconds(0.05f);

		ShowFillEfect.fillAmount += 0.2f;

		if (ShowFillEfect.fillAmount >= 1)
			yield break;

		StartCoroutine(FillEfect());
	}


	private IEnumerator CloseEfect(float timeLeft)
	{
		// Without a UIPanel there is nothing to fade, so the banner switches off at once.
		if (_panel == null)
		{
			gameObject.SetActive(false);
			yield break;

		}


		yield return new WaitForSeconds(Interval);

		if (timeLeft <= 0.0f)
		{
			gameObject.SetActive(false);
		}
		else
		{
			// With the defaults, each step removes 0.05/0.5 = 0.1 alpha, reaching zero after about
			// ten steps, or half a second.
			_panel.alpha -= Interval/MaxTimeToHide;
			StartCoroutine(CloseEfect(timeLeft - Interval));
		}
	}

	public void Hide()
	{
		if (gameObject.activeInHierarchy)
			StartCoroutine(CloseEfect(MaxTimeToHide));
	}

	// Use this for initialization
	private void Start()
	{
	}

	// Update is called once per frame
	private void Update()
	{
	}
}
