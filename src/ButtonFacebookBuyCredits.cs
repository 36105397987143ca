/*
 * On click, hands AppStoreID to IAPPlugin.BuyProduct; the other fields are only held here.
 */
using UnityEngine;

public class ButtonFacebookBuyCredits : MonoBehaviour
{
    public string AppStoreID;
    public float Amount;
    public int WalletId;
    public float AmountCurrency;
    public UILabel LabelAmountCurrency;

    private void OnClick()
    {
        IAPPlugin.BuyProduct(AppStoreID);
    }
}
