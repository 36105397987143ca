using System.Collections.Generic;
using UnityEngine;

public class TipUIControl : MonoBehaviour
{
	public List<string> TipsSpritesString;
	public UISprite TipSprite;

	/// <summary>
	/// One generator shared by all instances, so tips enabled together draw from the same
	/// time-seeded sequence.
	/// </summary>
	public static System.Random Rdn = new System.Random();

	public void OnEnable()
	{
		
		// Next excludes its upper bound, so any index from 0 to Count-1 can come up; an empty list
		// throws.
		TipSprite.spriteName = TipsSpritesString[Rdn.Next(0, TipsSpritesString.Count)];
	}

	// Use this for initialization
	void Start()
	{
	}

	// Update is called once per frame
	void Update()
	{
	}
}
