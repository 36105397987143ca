using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Releases queued rewards one at a time. The head's TimeToGo counts down only while it is first in
/// line, so rewards appear roughly 0.2 s apart, the first one included.
/// </summary>
public class PrizeRewardQueue : MonoBehaviour{
	
	// Prize Reward CountDown
	private const Single PrizeRewardCountDownInterval = 0.2f; // this value should not be greater than a prize animation	
	private List<GameObject> _prizeRewardQueue;
	
	void Start () {
		if(_prizeRewardQueue == null)
			_prizeRewardQueue = new List<GameObject>();
	}
	
	public void AddToQueue(GameObject prizeReward) {
		if(_prizeRewardQueue != null) {
			
			//set the TimeToGo with the right value
			prizeReward.GetComponent<PrizeReward>().TimeToGo = GetTimeQueuedPrizeRewardUI();
			// The wallet timestamp is taken at queue time, not when the reward lands.
			prizeReward.GetComponent<PrizeReward>().LastTimeServerUpdateWallets = prizeReward.GetComponent<PrizeReward>().BingoClientScript.WalletsLastServerUpdate;
			_prizeRewardQueue.Add(prizeReward);
			
		} else {
			//if it's  null, create a new list and queue the prize reward in it
			_prizeRewardQueue = new List<GameObject>();
			// The retry always takes the non-null branch, so the recursion is one level deep.
			AddToQueue(prizeReward);
		}
	}
	
	public float GetTimeQueuedPrizeRewardUI() {
		return PrizeRewardCountDownInterval;
	}
	
	void Update () {
		
		if(_prizeRewardQueue != null) {
			
			if(_prizeRewardQueue.Count > 0) {
				
				GameObject prizeReward = _prizeRewardQueue[0];
				
				// A destroyed GameObject compares equal to null through Unity's overloaded ==, so
				// it is dropped.
				if(prizeReward != null) {					
					if(prizeReward.GetComponent<PrizeReward>().TimeToGo <= 0) {
						_prizeRewardQueue.RemoveAt(0);
						// Activating the object runs PrizeReward.Start, which begins the flight.
						prizeReward.SetActive(true);
						
					} else {							
						prizeReward.GetComponent<PrizeReward>().TimeToGo -= Time.deltaTime;
					}
				} else {
					//if no prizeReward found, removes it from the list
					_prizeRewardQueue.RemoveAt(0);
				}
			}
		}
	}
}
