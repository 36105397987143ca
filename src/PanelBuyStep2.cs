/*
 * Groups the inspector references for the second card-buying panel. These are its controller, the
 * full and empty tab panels, the button panels with and without power-ups and their waiting
 * variants, the tips, and one slot descriptor per card. The component has empty lifecycle methods
 * and runs no logic of its own.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Whether a power-up applies to one card, to the whole round, or to both.
/// </summary>
[System.Serializable]
public enum PowerUpType {
	Card,
	Round,
	Both
}

/// <summary>
/// Serializable, so Unity shows each slot's fields as a nested entry in the CardPowerUp inspector
/// list.
/// </summary>
[System.Serializable]
public class PowerUpCardsUI {
	public GameObject ParentObject;
	public GameObject EmptyBackground;
	public GameObject Background;
	public GameObject EmptyPowerUp;
	public GameObject PowerUpObject;
	public GameObject TabObject;
	public GameObject RemoveIcon;
	public GameObject TabButton;
	public int CardNumber;
	public PowerUpType Type;
}

public class PanelBuyStep2 : MonoBehaviour {
	public BuyCardControler     BuyCardControler;
	public GameObject           PanelTabsFull;
	public GameObject           PanelTabsEmpty;
	public GameObject           PanelWhitPowerUpsButtons;
	public GameObject           PanelWhitPowerUpsButtonsWait;
	public GameObject           PanelEmptyButtons;
	public GameObject           PanelEmptyButtonsWait;
	public GameObject           PanelEmptyPanelWaitNewRound;
	public GameObject           PanelTips;
	public GameObject           PanelParentEmpty;
	public GameObject           PanelParent;
	public List<PowerUpCardsUI> CardPowerUp;
	public PowerUpCardsUI       CurrentCardPowerUp;



	// Use this for initialization
	void Start() {
	}

	// Update is called once per frame
	void Update() {
	}

	void OnEnable() {
	}

	void OnDisable() {
	}
}
