using System;
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class PictureData
{
    public Boolean is_silhouette;
    public string url;
    public int height;
    public int width;
}

public class Picture
{
	/// <summary>
	/// Maps the JSON "data" key onto this field.
	/// </summary>
	[JsonProperty(PropertyName = "data")]
	public PictureData pictureData;
}

public class Paging
{
	public string next { get; set; } 
}

public class Summary
{
	public int total_count { get; set; }    
}

public class Friends
{
	public List<FaceBookFriend> data { get; set; }
	public Paging paging { get; set; }
	public Summary summary { get; set; }
}

public class FriendsJsonResult
{
	public Friends friends { get; set; }
	public string id { get; set; }
}

public class FaceBookFriend{
	
	[JsonProperty(PropertyName = "id")]
	public string Id;
	[JsonProperty(PropertyName = "name")]
	public string Name;
	[JsonProperty(PropertyName = "gender")]
	public string Gender;
	[JsonProperty(PropertyName = "birthday")]
	public string Birthday;
	
	[JsonProperty(PropertyName = "picture")]
	public Picture Photo;
	
	//Just need this if extend fb permitions
	[JsonProperty(PropertyName = "email")]
	public string Email;
	
	[JsonProperty(PropertyName = "link")]
	public string ProfileURL;
	
	private bool _isOnline;
	public bool IsOnline {
		get{
			return _isOnline;
		}
		// WebTexture stays null until a loader is attached, so setting the status before then only
		// stores the value.
		set{
			
			_isOnline = value;
			//if the web texture is created
			//call the method to update the online status
			if(WebTexture != null) WebTexture.UpdateOnlineStatus();
		}
	}
	
	/// <summary>
	/// Null means no level is known; the widget name treats it as 0.
	/// </summary>
	private int? _level;
	public int? Level {
		get{
			return _level;
		}
		// As with IsOnline, the level label is refreshed only once a WebTexture exists.
		set{
			
			_level = value;
			//if the web texture is created
			//call the method to update the level label
			if(WebTexture != null) WebTexture.UpdateLevel();
			
		}
	}
	
	public WebTextureLoader WebTexture;
	
	//in the multiplayer will have a lot of friends on the screen
	//in that case it's no need to create on game objects for each one, just a few works (MUCH more fast)
	//so we'll save the reference for the UI selected, so we can update all the data if necessary
	public GameObject UIGameObject;
	
	public string GenerateWidgetName(){
		
		// Sort key "online|inverted level|name": online "1" sorts before offline "2", and 99999
		// minus the level, padded to 5 digits, puts higher levels first. Level 12 gives
		// "1|99987|Ann", no level gives "99999". Keeps this order only for levels 0 to 99999.
		return ((this.IsOnline ? "1" : "2") + "|" + (99999 - (this.Level.HasValue ? this.Level.Value : 0)).ToString().PadLeft(5, '0') + "|" + this.Name);
		
	}
	
}
