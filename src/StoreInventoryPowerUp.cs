/*
 * Shows how many of one power-up the player holds. It reads the current inventory from
 * BingoClientScript when enabled and, from Start on, receives later inventory events. Each list is
 * searched for the item whose PrizeId equals PowerUpId.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class StoreInventoryPowerUp : MonoBehaviour
{
	private int _quantity;
	private List<InventoryItem> _inventoryItems;

	public UILabel LabelQuantity;
	public int PowerUpId;
	public BingoClient BingoClientScript;

	public int Quantity
	{
		get {
			return _quantity;
		}
		// Setting Quantity rewrites the label, for example "x3" for 3.
		set {
			_quantity = value;
			UpdateQuantity();
		}
	}

	public void UpdateQuantity()
	{
		LabelQuantity.text = string.Format("x{0:0}", Quantity);
	}

	public void InventoryRecieved(List<InventoryItem> inventoryItems)
	{
		_inventoryItems = inventoryItems;

		var inventoryItem = _inventoryItems.FirstOrDefault(i => i.PrizeId == PowerUpId);

		// An inventory without this power-up shows x0.
		if (inventoryItem != null)
			Quantity = Convert.ToInt32(inventoryItem.Quantity);
		else
			Quantity = 0;

	}

	// Use this for initialization
	void Start () {
		BingoClientScript.OnInventoryReceived += InventoryRecieved;
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnEnable() {
		InventoryRecieved(BingoClientScript.Inventory);
	}
}
