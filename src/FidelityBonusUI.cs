/*
 * Loyalty bonus popup with three day markers. Each marker's fill drains once FidelityCredit.ToGo
 * falls below that marker's threshold. When ToGo is 0 and Amount is positive or null, the platinum
 * wallet display is held at its pre-bonus balance while the popup is shown. On disable, a
 * PrizeReward effect aimed at WalletPlatinum is queued. OnEnable and OnDisable share the same
 * eligibility check.
 */
using UnityEngine;
using System;
using System.Linq;

public class FidelityBonusUI : MonoBehaviour
{
    public GameObject PrizeRewardUI;
    public GameObject Icon;
    public BingoClient BingoClientScript;
    private decimal _walletAmout;
    private Wallet _walletPlatinum;
    public UISprite SpriteDay1;
    public UISprite SpriteDay2;
    public UISprite SpriteDay3;

	// Use this for initialization
	void Start () 
    {
        
	}
	
	// Update is called once per frame
	void Update () 
    {
        #region "Hide Fidelity Icons"
        // Marker 1 drains when ToGo < 3, marker 2 when ToGo < 2 and marker 3 when ToGo < 1, at
        // 0.9, 0.7 and 0.5 per second (about 1.1, 1.4 and 2 s to empty). For example, ToGo = 1
        // empties markers 1 and 2 and leaves marker 3 full.
        if (SpriteDay1.fillAmount > 0)
        {
            if (BingoClientScript.FidelityCredit.ToGo != null && BingoClientScript.FidelityCredit.ToGo < 3)
            {
                SpriteDay1.fillAmount -= 0.9f * Time.deltaTime;
            }
        }

        if (SpriteDay2.fillAmount > 0)
        {
            if (BingoClientScript.FidelityCredit.ToGo != null && BingoClientScript.FidelityCredit.ToGo < 2)
            {
                SpriteDay2.fillAmount -= 0.7f * Time.deltaTime;
            }
        }

        if (SpriteDay3.fillAmount > 0)
        {
            if (BingoClientScript.FidelityCredit.ToGo != null && BingoClientScript.FidelityCredit.ToGo < 1)
            {
                SpriteDay3.fillAmount -= 0.5f * Time.deltaTime;
            }
        }
        #endregion

        // Stops the balance correction when the credit amount is zero or negative; a null Amount
        // carries on.
        if (BingoClientScript.FidelityCredit.Amount != null && BingoClientScript.FidelityCredit.Amount <= 0)
            return;

        //Se o jogador já tiver platinum, corrige a quantidade de platinum a ser distribuída em qnt tinha
        _walletPlatinum = BingoClientScript.Wallets.FirstOrDefault(w => w.WalletId == ConstantsId.WalletIdPlatinum);
        // Same correction as the daily bonus: the platinum wallet is kept at its pre-bonus value,
        // and the UI is refreshed only when the value differs.
        if (_walletAmout <= 0 || _walletPlatinum == null)
            return;

        if (_walletPlatinum.Amount == _walletAmout)
            return;
        _walletPlatinum.Amount = _walletAmout;
        BingoClientScript.UIInterfaceScript.UpdateWallets();     

        
    }

    void OnEnable()
    {
        // Markers reset to full on every enable, before the eligibility check.
        SpriteDay1.fillAmount = 1;
        SpriteDay2.fillAmount = 1;
        SpriteDay3.fillAmount = 1;

        // The bonus applies only when ToGo is exactly 0 and Amount is not known to be zero or
        // less.
        if ((BingoClientScript.FidelityCredit.Amount != null && BingoClientScript.FidelityCredit.Amount <= 0) ||
            (BingoClientScript.FidelityCredit.ToGo == null || BingoClientScript.FidelityCredit.ToGo != 0))
            return;                

        _walletAmout = 0;                
        _walletPlatinum = BingoClientScript.Wallets.FirstOrDefault(w => w.WalletId == ConstantsId.WalletIdPlatinum);
        if (_walletPlatinum != null && _walletPlatinum.Amount > 0)
        {
            // Example: platinum 30 with a credit of 10 gives 20, the balance before the bonus.
            _walletAmout = _walletPlatinum.Amount - Convert.ToDecimal(BingoClientScript.FidelityCredit.Amount);
        }        
    }

    private void OnDisable()
    {
        // Same check as OnEnable, so the reward is queued only when the bonus applies.
        if((BingoClientScript.FidelityCredit.Amount != null && BingoClientScript.FidelityCredit.Amount <= 0) ||
            (BingoClientScript.FidelityCredit.ToGo == null || BingoClientScript.FidelityCredit.ToGo != 0))
            return;

        GameObject prizeRewardUI = Instantiate(PrizeRewardUI);
        prizeRewardUI.transform.parent = BingoClientScript.WalletPlatinum.transform;
        prizeRewardUI.GetComponent<PrizeReward>().BingoClientScript = BingoClientScript;                                
        prizeRewardUI.GetComponent<PrizeReward>().WalletId = ConstantsId.WalletIdPlatinum;
        prizeRewardUI.GetComponent<PrizeReward>().Amount = BingoClientScript.FidelityCredit.Amount;

        GameObject icon = Instantiate(Icon);
        icon.transform.parent = prizeRewardUI.GetComponent<PrizeReward>().IconParent.transform;
        icon.transform.localPosition = Vector3.zero;
        icon.transform.localScale = new Vector3(1, 1, 1);

        // Shows the credit without trailing zeros, for example 10 as "+10".
        prizeRewardUI.GetComponent<PrizeReward>().RewardLabel.text = string.Format("+{0:0.##}", BingoClientScript.FidelityCredit.Amount);

        prizeRewardUI.SetActive(false);
        prizeRewardUI.transform.localPosition = new Vector3(0, -200, 0);
        prizeRewardUI.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
        prizeRewardUI.GetComponent<PrizeReward>().Target = BingoClientScript.WalletPlatinum;
        BingoClientScript.PrizeRewardQueue.AddToQueue((prizeRewardUI)); 
    }
}
