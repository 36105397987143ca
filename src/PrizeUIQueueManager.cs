/*
 * Shows queued prize banners one after another. PutOnQueue appends a banner's object. Each frame,
 * Update counts a timer down, and at zero it starts the head banner and then waits that banner's
 * show time plus fade time before the next one.
 */
using System.Collections.Generic;
using UnityEngine;

public class PrizeUIQueueManager : MonoBehaviour
{
	private List<GameObject> _prizeUI;
	private float _timeLeft;

	public float GetTimeInQueue(PrizeUIControl sender)
	{
		return 0.0f;
	}

	public void PutOnQueue(PrizeUIControl sender)
	{
		// Created here as well because PutOnQueue may run before Start.
		if (_prizeUI == null)
			_prizeUI = new List<GameObject>();

		_prizeUI.Add(sender.gameObject);
	}

	// Use this for initialization
	void Start()
	{
		if (_prizeUI == null)
			_prizeUI = new List<GameObject>();
		_timeLeft = 0;
	}

	// Update is called once per frame
	void Update()
	{
		if (_timeLeft > 0)
			_timeLeft -= Time.deltaTime;

		if (_timeLeft < 0)
			_timeLeft = 0;

		if (_prizeUI.Count > 0 && _timeLeft <= 0.0f)
		{

			var go = _prizeUI[0];

			// A head that is already active stays queued and blocks later banners until it turns
			// off. A destroyed head is dropped.
			if (go != null && !go.activeInHierarchy)
			{
				var prizeControler = go.GetComponent<PrizeUIControl>();
				prizeControler.StartAfter();

				// With the defaults, this waits 1 + 0.5 = 1.5 s before the next banner.
				_timeLeft += (prizeControler.MaxTimeSeconds + prizeControler.MaxTimeToHide);

				_prizeUI.RemoveAt(0);
			}
			else if (go == null)
				_prizeUI.RemoveAt(0);

		}
	}
}
