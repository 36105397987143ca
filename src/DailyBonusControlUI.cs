/*
 * Daily gold bonus popup. While it is shown, it holds the displayed gold wallet at its balance
 * from before the credit. When it is hidden, it builds a PrizeReward effect carrying the credit
 * amount toward the gold wallet and queues it on BingoClientScript.PrizeRewardQueue.
 */
using UnityEngine;
using System;
using System.Linq;

public class DailyBonusControlUI : MonoBehaviour
{
    public GameObject PrizeRewardUI;
    public GameObject Icon;
    public BingoClient BingoClientScript;
    public UILabel LabelAmount;
    /// <summary>
    /// Gold balance from before the bonus; zero means no correction is applied.
    /// </summary>
    private decimal _walletAmout;
    private Wallet _walletGold;

    void Start()
    {
                       
    }

    void Update()
    {
        //Se o jogador já tiver ouro, corrige a quantidade de ouro a ser distribuída em qnt tinha                       
        _walletGold = BingoClientScript.Wallets.FirstOrDefault(w => w.WalletId == ConstantsId.WalletIdGold);
        // No correction is made when the player had no gold beyond the credit or when no gold
        // wallet exists.
        if (_walletAmout <= 0 || _walletGold == null)
            return;

        if (_walletGold.Amount == _walletAmout)
            return;
        // Writes only when the value differs, so UpdateWallets runs once per change rather than
        // every frame.
        _walletGold.Amount = _walletAmout;
        BingoClientScript.UIInterfaceScript.UpdateWallets();
    }

    private void OnEnable()
    {
        _walletAmout = 0;                        
        LabelAmount.text = string.Format("{0} de ouro.", BingoClientScript.DaliyCredit.Amount);        
        _walletGold = BingoClientScript.Wallets.FirstOrDefault(w => w.WalletId == ConstantsId.WalletIdGold);
        if (_walletGold != null && _walletGold.Amount > 0)
        {
            // Example: a wallet of 150 with a 50 credit gives 100, the balance before the bonus. A
            // wallet equal to the credit gives 0, which turns the correction off.
            _walletAmout = _walletGold.Amount - Convert.ToDecimal(BingoClientScript.DaliyCredit.Amount);
        }        
    }

    private void OnDisable()
    {
        GameObject prizeRewardUI = Instantiate(PrizeRewardUI);
        prizeRewardUI.transform.parent = BingoClientScript.WalletGold.transform;
        prizeRewardUI.GetComponent<PrizeReward>().BingoClientScript = BingoClientScript;                                
        prizeRewardUI.GetComponent<PrizeReward>().WalletId = ConstantsId.WalletIdGold;
        prizeRewardUI.GetComponent<PrizeReward>().Amount = BingoClientScript.DaliyCredit.Amount;
        
        GameObject icon = Instantiate(Icon);
        icon.transform.parent = prizeRewardUI.GetComponent<PrizeReward>().IconParent.transform;
        icon.transform.localPosition = Vector3.zero;
        icon.transform.localScale = new Vector3(1, 1, 1);

        // The 0.## format drops trailing zeros: 50 shows "+50" and 12.5 shows "+12.5".
        prizeRewardUI.GetComponent<PrizeReward>().RewardLabel.text = string.Format("+{0:0.##}", BingoClientScript.DaliyCredit.Amount);
        
        // Queued inactive at (0,-200,0) with 0.7 scale under WalletGold, with WalletGold as its
        // Target.
        prizeRewardUI.SetActive(false);        
        prizeRewardUI.transform.localPosition = new Vector3(0, -200, 0);
        prizeRewardUI.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
        prizeRewardUI.GetComponent<PrizeReward>().Target = BingoClientScript.WalletGold;
        BingoClientScript.PrizeRewardQueue.AddToQueue((prizeRewardUI));         
    }    
}
