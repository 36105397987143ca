/*
 * Loads a friend's picture from a URL into a UITexture and shows the friend's level and online
 * badges. Setting TextureURL starts the download when the object is active; otherwise Start begins
 * it. LoadTextureCR then applies the texture and registers this loader on the FaceBookFriend.
 * UpdateLevel and UpdateOnlineStatus read that friend, refresh the badges and rename the friend's
 * widget.
 */
using System;
using System.Collections;
using UnityEngine;

public class WebTextureLoader : MonoBehaviour
{
	private string _textureURL;
	public string FriendID;
	public string AccountURL;
	public UITexture Texture;
	private WWW _www;
	public FaceBookFriend FBFriend;
	public GameObject LevelWidget;
	public GameObject OnlineWidget;

	public UILabel LevelLabel;
	public UISprite OnlineSprite;

	public string TextureURL
	{
		get { return _textureURL; }
		set
		{
			// Assigning the same URL again returns early, so no second download starts.
			if (_textureURL == value)
				return;
			_textureURL = value;
			if (string.IsNullOrEmpty(_textureURL))
				return;

			try
			{
				// An inactive object cannot run coroutines, so Start picks up the URL later if no
				// request exists yet.
				if (gameObject.activeInHierarchy)
					StartCoroutine(LoadTextureCR());
			}
			catch (Exception ex)
			{
				print(ex);

			}
		}
	}

	// Use this for initialization
	private void Start()
	{
		OnlineWidget.SetActive(false);
		LevelWidget.SetActive(false);

		if (_www == null && !string.IsNullOrEmpty(_textureURL))
		{
			StartCoroutine(LoadTextureCR());
		}
	}

	public IEnumerator LoadTextureCR()
	{
		// Any earlier request is disposed before a new one replaces it.
		if (_www != null)
			_www.Dispose();
		_www = new WWW(_textureURL);
		yield return _www;
		// If the download fails, the coroutine stops and the current texture stays.
		if (!string.IsNullOrEmpty(_www.error))
			yield break;
		Texture.mainTexture = _www.texture;
		Texture.MakePixelPerfect();
		// MakePixelPerfect sizes the widget to the texture's pixels, and this half scale then
		// shows it at half that size.
		Texture.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);

		if (FBFriend != null)
		{
			FBFriend.WebTexture = this;
		}
	}

	public void OnHover(bool isHover)
	{
		
	}

	public void UpdateLevel()
	{
		if (FBFriend != null)
		{
			if (FBFriend.Level != null)
			{
				// A negative level keeps the badge hidden.
				if (FBFriend.Level != null && FBFriend.Level >= 0)
				{
					LevelWidget.SetActive(true);
					LevelLabel.text = Convert.ToString(FBFriend.Level??0);
					FBFriend.UIGameObject.name = FBFriend.GenerateWidgetName();
				}
			}
		}
	}

	public void UpdateOnlineStatus()
	{
		if (FBFriend != null)
		{
			OnlineWidget.SetActive(true);
			OnlineSprite.spriteName = FBFriend.IsOnline ? "HUD-Notification-OnLine" : "HUD-Notification-OffLine"; 
			FBFriend.UIGameObject.name = FBFriend.GenerateWidgetName();
		}
	}
}
