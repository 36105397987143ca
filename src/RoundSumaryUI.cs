/*
 * Fills four labels with the gold, platinum, XP and lucky amounts from the client's round summary.
 * UpdateResume takes the first RoundResume entry for each wallet id and uses 0 when there is none.
 * It runs on Start and every time the panel is enabled.
 */
using System;
using System.Linq;
using UnityEngine;

public class RoundSumaryUI : MonoBehaviour {
	
	public UILabel LabelGold;
	public UILabel LabelPlatinum;
	public UILabel LabelXP;
	public UILabel LabelLucky;
	public BingoClient BingoClientScript;

	// Use this for initialization
	private void Start () {
		UpdateResume();
	}

	// Update is called once per frame
	private void Update () {
	}

	public void UpdateResume() {

		//gold
		RoundResumeItem roundResumeItem = BingoClientScript.RoundResume.FirstOrDefault(w => w.WalledId == ConstantsId.WalletIdGold);
		// Stays 0 when the round has no entry for this wallet.
		decimal gold = 0;
		
		if (roundResumeItem != null) {
			gold = roundResumeItem.Amount;
		}

		// platinum
		roundResumeItem = BingoClientScript.RoundResume.FirstOrDefault(w => w.WalledId == ConstantsId.WalletIdPlatinum);

		decimal platinum = 0;

		if (roundResumeItem != null) {
			platinum = roundResumeItem.Amount;
		}

		// XP
		decimal xp = 0;
		roundResumeItem = BingoClientScript.RoundResume.FirstOrDefault(w => w.WalledId == ConstantsId.WalletIdXp);

		if (roundResumeItem != null) {
			xp = roundResumeItem.Amount;
		}

		// Lucky
		decimal lucky = 0;
		roundResumeItem = BingoClientScript.RoundResume.FirstOrDefault(w => w.WalledId == ConstantsId.WalletIdLucky);

		if (roundResumeItem != null) {
			lucky = roundResumeItem.Amount;
		}
		
		// {0:0} rounds to a whole number, and an s is added above 1: 0 gives "0 Ouro" and 2 gives
		// "2 Ouros". The lucky label never takes a plural.
		LabelGold.text = String.Format("{0:0} Ouro{1}", gold, gold > 1 ? "s" : String.Empty);
		LabelPlatinum.text = String.Format("{0:0} Platina{1}", platinum, platinum > 1 ? "s" : String.Empty);
		LabelXP.text = String.Format("{0:0} Ponto{1}", xp, xp > 1 ? "s" : String.Empty);
		LabelLucky.text = String.Format("{0:0} Sorte", lucky);

	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}

	/// <summary>
	/// OnEnable runs before Start on the first activation, so the labels refresh twice then and
	/// once on each later enable.
	/// </summary>
	public void OnEnable()
	{
		UpdateResume();
	}
}
