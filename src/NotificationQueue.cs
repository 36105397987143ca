/*
 * Shows notifications one at a time, driven by two timers in Update. When both timers are zero and
 * items are waiting, Update takes the first item. It fills the name, photo and message, plays a
 * sound, and calls Show, which starts the live timer. After six seconds Hide resets the live timer
 * and starts the interval timer. After 0.7 seconds the interval timer drops back to zero, and the
 * next item can be taken. AddToQueue and Update lock the same list while adding and removing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class NotificationQueue : MonoBehaviour{
	
	//how much time a notification stays on the screen
	private const Single NotificationTimer = 6F;
	
	//how much time between a notification interval
	private const Single NotificationInterval = 0.7F;
	
	public BingoClient BingoClientScript;
	public GameObject Notification;
	public UILabel UserNameLabel;
	public UILabel MessageLabel;
	public UITexture PhotoTexture;
	
	/// <summary>
	/// Zero means idle and any positive value means counting, so Show and Hide seed these timers
	/// with 0.01 rather than leaving them at zero.
	/// </summary>
	private Single _notificationLiveTimer = 0;
	private Single _notificationIntervalTimer = 0;
	
	private List<NotificationItem> _notificationItems = new List<NotificationItem>();
	private NotificationItem _currentNotificatioItem;
	
	void Start () {
		//set up the initial size
		Notification.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
	}
	
	private void Show() {
		Notification.GetComponent<SlowMoveEffect>().StopMove();
		Notification.SetActive(true);
		Notification.GetComponent<SlowMoveEffect>().StartPosition = new Vector3(0, 0.08f, 0f);
		Notification.GetComponent<SlowMoveEffect>().StartMove(false, false);
		// Seeding a positive value sends the next frames into the counting branch; left at zero,
		// Update would take another item on the very next frame.
		_notificationLiveTimer += 0.01f;
	}
	
	private void CreateTextMessage(){
		MessageLabel.text = string.Empty;
		if(_currentNotificatioItem.BGreeting != null){
			string message = string.Empty;
			
			// A GreetingId other than 1, 2 or 3 leaves the word empty, so the label shows only
			// "diz" and the exclamation mark.
			if(_currentNotificatioItem.BGreeting.GreetingId == 1) message = "parabéns";
			if(_currentNotificatioItem.BGreeting.GreetingId == 2) message = "bem vido(a)";
			if(_currentNotificatioItem.BGreeting.GreetingId == 3) message = "saudações";
			
			MessageLabel.text = "[000000]diz [cc3333]" + message + "[-]![-]";
		}else if(_currentNotificatioItem.BPrize != null){
			string message = string.Empty;
			
			// Only bingo, double line and line prizes get a word; any other PrizeId leaves it
			// empty.
			if(_currentNotificatioItem.BPrize.PrizeId == ConstantsId.PrizeIdBingo) message = "bingo";
			if(_currentNotificatioItem.BPrize.PrizeId == ConstantsId.PrizeIdLinhaDupla) message = "linha dupla";
			if(_currentNotificatioItem.BPrize.PrizeId == ConstantsId.PrizeIdLinha) message = "linha";
			
			MessageLabel.text = "[000000]fez [cc3333]" + message + "[-]![-]";
		}else if(_currentNotificatioItem.BLevelUp != null){
			// Greeting is checked first, then prize, level up, user on and user off, so only the
			// first field that is set is shown.
			MessageLabel.text = "[000000]agora é level [cc3333]" + _currentNotificatioItem.BLevelUp.Level.ToString() + "[-]![-]";
		}else if(_currentNotificatioItem.BUserOn != null){
			string message = "Conectou";
			MessageLabel.text = "[000000] - [cc3333]" + message + "[-]![-]";
		}else if(_currentNotificatioItem.BUserOff != null){
			string message = "Desconectou";
			MessageLabel.text = "[000000] - [cc3333]" + message + "[-]![-]";
		}
	}
	
	void Update () {
		
		if(_notificationLiveTimer == 0 && _notificationIntervalTimer == 0 && _notificationItems.Count > 0) {
			
			lock (_notificationItems) {
				_currentNotificatioItem = _notificationItems[0];
				_notificationItems.RemoveAt(0);
			}
			
			UserNameLabel.text = _currentNotificatioItem.FBFriend != null ? _currentNotificatioItem.FBFriend.Name : string.Empty;
			
			// Cleared first so the previous friend's photo does not stay when this item has no
			// loaded texture.
			PhotoTexture.mainTexture = null;
			if(_currentNotificatioItem.FBFriend != null && _currentNotificatioItem.FBFriend.WebTexture
				&& _currentNotificatioItem.FBFriend.WebTexture.Texture.mainTexture != null){
				PhotoTexture.mainTexture = _currentNotificatioItem.FBFriend.WebTexture.Texture.mainTexture;
			}
			
			CreateTextMessage(); 
			
			AudioSource audioSource = BingoClientScript.gameObject.GetComponent<AudioSource>();
			// The sound plays only if a clip is assigned, at the client's SoundEffectVolume.
			if(BingoClientScript.UIInterfaceScript.SoundEffectsScript.Notification != null){
				audioSource.PlayOneShot(BingoClientScript.UIInterfaceScript.SoundEffectsScript.Notification,
                                        BingoClientScript.SoundEffectVolume);
			}
			Show();
			
		} else if(_notificationLiveTimer > 0) {
			
			// Example: starting at 0.01 and adding about 0.0167 per frame at 60 fps, the timer
			// passes 6 after roughly 360 frames, and then Hide runs.
			if(_notificationLiveTimer >= NotificationTimer) {
				Hide();
				return;
			}
			
			_notificationLiveTimer += Time.deltaTime;
		}
		
		if(_notificationIntervalTimer > 0) {
						
			// Once 0.7 is reached the timer is reset to zero, so on a later frame the first branch
			// can take the next item.
			if(_notificationIntervalTimer >= NotificationInterval) {
				_notificationIntervalTimer = 0;
				return;
			}
			
			_notificationIntervalTimer += Time.deltaTime;
		}
	}
	
	public void AddToQueue(NotificationItem notificationItem) {
		
		// Recreates the list if it is null, so adding never dereferences null.
		if(_notificationItems == null) _notificationItems = new List<NotificationItem>();
		
		lock (_notificationItems) {
			_notificationItems.Add(notificationItem);
		}
	}
	
	public void LikeButton(){
		if(_currentNotificatioItem != null){
			// Sends greeting 3 to the current item's friend, then hides the notification before
			// its six seconds are up.
			BingoClientScript.BuzzGreeting(_currentNotificatioItem.FBFriend.Id, 3);
			Hide();
		}
	}
	
	public void Hide(){
		Notification.GetComponent<SlowMoveEffect>().StopMove();
		_notificationLiveTimer = 0;
		// Starting the interval timer here keeps the next item off screen until 0.7 seconds have
		// passed.
		_notificationIntervalTimer += 0.01f;
		Notification.GetComponent<SlowMoveEffect>().StartPosition = new Vector3(0f, 0f, 0f);
		Notification.GetComponent<SlowMoveEffect>().StartMove(true, true);
	}
}
