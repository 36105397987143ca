/*
 * Runs a two-step card purchase screen. The player picks one to four cards, places power-ups into
 * per-card and per-round slots, and then confirms. Products and inventory can arrive in either
 * order, and the power-up buttons are built only once both are known. A confirmed buy is held back
 * until the server reports "listening". After a successful buy, the power-up slot assignments are
 * copied onto the client's cards and each power-up use is reported through BingoClientScript.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;

public class BuyCardControler : MonoBehaviour
{
    #region Variables
    public GameObject BuyStep01;
    public UILabel BuyStep01Amount01;
    public UILabel BuyStep01Amount02;
    public UILabel BuyStep01Amount03;
    public UILabel BuyStep01Amount04;
    public UILabel CardQuantityLabel;

    public GameObject BuyStep02;
    public GameObject HelpUI;
    public BingoClient BingoClientScript;
    public GameObject BingoClientGo;
    public UITable TableOfTabPowerUps;
    public PanelBuyStep2 PanelBuyStep2;

    private int _cardQuantity;
    /// <summary>
    /// Requested visibility, which IsActive also returns. HideEffect checks it at every step, so a
    /// show request made during a fade stops the fade.
    /// </summary>
    private bool _show;

    public List<PowerUpCard> PowerUps;

    /// <summary>
    /// Rebuilt by SetPowerUps from the TableOfTabPowerUps children that carry a ButtonPowerUp.
    /// ClearCards and InventoryRecieved look up buttons here by PowerUpId.
    /// </summary>
    public List<GameObject> ListPW;

    /// <summary>
    /// Set by WaitNewRound so that the next "listening" server status triggers Confirm. Cleared
    /// when that happens or by EnableAllControls.
    /// </summary>
    private bool _waitingBuy;
    private ProductResponse _productResponse;
    private List<InventoryItem> _inventoryItems;

    #endregion

    #region Properties

    public int CardQuantity
    {
        get { return _cardQuantity; }
        // Changing the quantity also clears every slot, which returns placed power-ups to their
        // buttons. Any previous choices are lost on each change.
        set
        {
            _cardQuantity = value;
            SetTextCardQuantity();
            ClearCards();
        }
    }

    #endregion

    public void Help()
    {
        HelpUI.SetActive(true);
    }

    public bool IsActive
    {
        get { return _show; }
    }

    public void InventoryRecieved(List<InventoryItem> inventoryItems)
    {
        _inventoryItems = inventoryItems;

        // SetPowerUps needs both responses, and ProductsRecieved makes the mirror check, so either
        // arrival order works. Running it first means the check below sees the rebuilt ListPW.
        if (_productResponse != null)
            SetPowerUps();

        //Check if there is any power-up in the inventory
        if (inventoryItems != null && inventoryItems.Count(c => c.Quantity > 0 && ListPW.Count(p => p.GetComponent<ButtonPowerUp>().PowerUpId == c.PrizeId) > 0) > 0)
        {
            this.PanelBuyStep2.PanelTabsFull.SetActive(true);
            this.PanelBuyStep2.PanelTabsEmpty.SetActive(false);
        }
        else
        {
            this.PanelBuyStep2.PanelTabsFull.SetActive(false);
            this.PanelBuyStep2.PanelTabsEmpty.SetActive(true);
        }
    }

    /// <summary>
    /// A "listening" status while a buy is pending sends the buy. Any other status, including
    /// "listening" with nothing pending, only refreshes which button panels show.
    /// </summary>
    public void ServerStatusReceived(ServerCurrentState serverCurrentState)
    {

        if (serverCurrentState.ServerState == "listening" && _waitingBuy)
        {
            _waitingBuy = false;
            Confirm();
        }
        else
        {
            EnableButtonSet();
        }

    }

    public void SetActive(bool show)
    {
        _show = show;
        if (show)
        {
            // The root object is left inactive here; ShowStep01 activates it later.
            gameObject.SetActive(false);
            BuyStep01.SetActive(false);
            BuyStep02.SetActive(false);
            EnableAllControls();
            GetComponent<UIPanel>().alpha = 1f;
            // Both steps get the same offset of 260 on x and a 10 degree turn on y as their
            // starting pose.
            BuyStep01.transform.localPosition = new Vector3(260f, 0f, 0f);
            BuyStep01.transform.localRotation = Quaternion.Euler(0f, 10f, 0f);
            BuyStep01.transform.localScale = new Vector3(1f, 1f, 1f);

            BuyStep02.transform.localPosition = new Vector3(260f, 0f, 0f);
            BuyStep02.transform.localRotation = Quaternion.Euler(0f, 10f, 0f);
            BuyStep02.transform.localScale = new Vector3(1f, 1f, 1f);
        }
        else
        {
            // Coroutines cannot start on an inactive object, so an already hidden screen is simply
            // left as it is.
            if (this.gameObject.activeInHierarchy)
            {
                StartCoroutine(HideEffect());
            }
        }
    }

    public void ShowStep01()
    {
        gameObject.SetActive(true);
        transform.localPosition = Vector3.zero;
        BuyStep01.SetActive(true);
        BuyStep02.SetActive(false);
    }

    /// <summary>
    /// Fades the panel by lowering alpha 0.05 per step and restarting itself after each step. From
    /// an alpha of 1 this takes about twenty steps, and the object is deactivated once alpha is no
    /// longer above zero.
    /// </summary>
    System.Collections.IEnumerator HideEffect()
    {
        var panel = GetComponent<UIPanel>();
        if (_show)
            yield break;

        if (panel.alpha > 0f)
        {
            panel.alpha -= 0.05f;
            yield return new WaitForSeconds(0.00125f);
            StartCoroutine(HideEffect());
        }
        else
        {
            gameObject.SetActive(false);
        }

    }
    public void SetOneCardToBuy()
    {
        CardQuantity = 1;
    }

    /// <summary>
    /// Set two card to buy.
    /// </summary>
    public void SetTwoCardToBuy()
    {
        CardQuantity = 2;
    }

    /// <summary>
    /// Set three cards to buy.
    /// </summary>
    public void SetThreeCardToBuy()
    {
        CardQuantity = 3;
    }

    /// <summary>
    /// Set four cards to buy.
    /// </summary>
    public void SetFourCardToBuy()
    {
        CardQuantity = 4;
    }

    /// <summary>
    /// Selects the Round slot as current: its tab is shown and its background collider is disabled.
    /// If several slots are Round, the last one wins. The power-up buttons are then refreshed for
    /// that type.
    /// </summary>
    public void SetTabActiveRound()
    {
        foreach (var card in PanelBuyStep2.CardPowerUp)
        {
            if (card.Type == PowerUpType.Round)
            {
                card.TabObject.SetActive(true);
                card.Background.GetComponent<Collider>().enabled = false;
                PanelBuyStep2.CurrentCardPowerUp = card;
            }
            else
            {
                card.TabObject.SetActive(false);
                card.Background.GetComponent<Collider>().enabled = true;
            }

        }
        RefreshPowerUps();
    }

    /// <summary>
    /// A Card slot whose CardNumber equals cardNumber is shown and becomes current. Round slots and
    /// Card slots with other numbers are hidden and made clickable again.
    /// </summary>
    public void SetTabActiveCard(int cardNumber)
    {
        foreach (var card in PanelBuyStep2.CardPowerUp)
        {
            if (card.Type == PowerUpType.Round || (card.Type == PowerUpType.Card && card.CardNumber != cardNumber))
            {
                card.TabObject.SetActive(false);
                card.Background.GetComponent<Collider>().enabled = true;
            }
            else
            {
                card.TabObject.SetActive(true);
                card.Background.GetComponent<Collider>().enabled = false;
                PanelBuyStep2.CurrentCardPowerUp = card;
            }
        }
        RefreshPowerUps();
    }

    public void RefreshPowerUps()
    {
        for (var p = 0; p < TableOfTabPowerUps.gameObject.transform.childCount; p++)
        {
            ButtonPowerUp buttonPwButton = TableOfTabPowerUps.gameObject.transform.GetChild(p).GetComponent<ButtonPowerUp>();
            if (buttonPwButton == null)
                continue;

            // A button stays usable only with stock left and a type matching the current slot or
            // Both. Example: with a Round slot current, a Card-type button holding 3 is disabled,
            // while a Both button holding 1 is enabled.
            if (buttonPwButton.Quantity <= 0 || (buttonPwButton.Type != PanelBuyStep2.CurrentCardPowerUp.Type && buttonPwButton.Type != PowerUpType.Both))
                buttonPwButton.DisablePW();
            else
                buttonPwButton.EnablePW();
        }
    }

    public void RecountPowerUps()
    {
    }

    /// <summary>
    /// Set Class for tab active on PowerUp Card 01.
    /// </summary>
    public void SetTabActiveCard01()
    {
        SetTabActiveCard(1);
    }

    /// <summary>
    /// Set ClassType for tab active on PowerUp Card 02
    /// </summary>
    public void SetTabActiveCard02()
    {
        SetTabActiveCard(2);
    }

    /// <summary>
    /// Set Class for tab active on PowerUp Card 03.
    /// </summary>
    public void SetTabActiveCard03()
    {
        SetTabActiveCard(3);
    }

    /// <summary>
    /// Set Class for tab active on PowerUp Card 04.
    /// </summary>
    public void SetTabActiveCard04()
    {
        SetTabActiveCard(4);
    }

    /// <summary>
    /// Sets the text card quantity.
    /// </summary>
    public void SetTextCardQuantity()
    {
        // Pluralises the label: 1 gives "1 Cartela" and 3 gives "3 Cartelas".
        CardQuantityLabel.text = String.Format("{0} Cartela{1}", CardQuantity, CardQuantity > 1 ? "s" : string.Empty);
    }

    /// <summary>
    /// Hides all four button panels and locks the slot tabs, the placed power-ups and every
    /// power-up button while a buy is pending.
    /// </summary>
    private void DisableAllControls()
    {
        PanelBuyStep2.PanelWhitPowerUpsButtons.SetActive(false);
        PanelBuyStep2.PanelWhitPowerUpsButtonsWait.SetActive(false);
        PanelBuyStep2.PanelEmptyButtons.SetActive(false);
        PanelBuyStep2.PanelEmptyButtonsWait.SetActive(false);

        foreach (var card in PanelBuyStep2.CardPowerUp)
        {
            card.TabButton.GetComponent<Collider>().enabled = false;
            if (card.PowerUpObject != null)
                card.PowerUpObject.GetComponent<Collider>().enabled = false;
        }

        foreach (var pw in ListPW)
        {
            pw.GetComponent<ButtonPowerUp>().DisablePW();
        }
    }

    private void EnableButtonSet()
    {
        // While "running", the wait variants are shown. Any state other than "running" or
        // "finishing" shows the normal variants. "finishing" leaves the panels as they were.
        if (BingoClientScript.ServerCurrentState.ServerState == "running")
        {
            PanelBuyStep2.PanelWhitPowerUpsButtons.SetActive(false);
            PanelBuyStep2.PanelWhitPowerUpsButtonsWait.SetActive(true);
            PanelBuyStep2.PanelEmptyButtons.SetActive(false);
            PanelBuyStep2.PanelEmptyButtonsWait.SetActive(true);
        }
        else if (BingoClientScript.ServerCurrentState.ServerState != "finishing")
        {
            PanelBuyStep2.PanelWhitPowerUpsButtons.SetActive(true);
            PanelBuyStep2.PanelWhitPowerUpsButtonsWait.SetActive(false);
            PanelBuyStep2.PanelEmptyButtons.SetActive(true);
            PanelBuyStep2.PanelEmptyButtonsWait.SetActive(false);
        }
    }

    private void EnableAllControls()
    {
        EnableButtonSet();
        SetWaitPanel(false);

        foreach (var card in this.PanelBuyStep2.CardPowerUp)
        {
            card.TabButton.GetComponent<Collider>().enabled = true;
            // Placed power-ups lose their Confirmed mark, so a failed buy returns them to an
            // editable state.
            if (card.PowerUpObject != null)
                card.PowerUpObject.GetComponent<ButtonPowerUp>().Confirmed = false;
            if (card.PowerUpObject != null)
                card.PowerUpObject.GetComponent<Collider>().enabled = true;
        }

        _waitingBuy = false;
        SetWaitPanel(false);
        RefreshPowerUps();
    }

    /// <summary>
    /// The new-round wait panel is always hidden here. Tips replace both parent panels when
    /// toActive is true.
    /// </summary>
    public void SetWaitPanel(bool toActive)
    {
        PanelBuyStep2.PanelEmptyPanelWaitNewRound.SetActive(false);
        PanelBuyStep2.PanelTips.SetActive(toActive);
        PanelBuyStep2.PanelParent.SetActive(!toActive);
        PanelBuyStep2.PanelParentEmpty.SetActive(!toActive);
    }

    /// <summary>
    /// Defers the purchase. ServerStatusReceived calls Confirm once the server reports "listening".
    /// </summary>
    public void WaitNewRound()
    {
        SetWaitPanel(true);
        DisableAllControls();
        _waitingBuy = true;
        print("WaitNewRound");
    }

    public void Confirm()
    {
        SetWaitPanel(false);
        PanelBuyStep2.PanelEmptyPanelWaitNewRound.SetActive(true);
        DisableAllControls();

        // Needs _productResponse to be set. product is null when no card has
        // ConstantsId.CartelaSimplesId, and it is passed on unchanged. Cards are generated before
        // Buy is called.
        var product = _productResponse.Cards.FirstOrDefault(c => c.Id == ConstantsId.CartelaSimplesId);
        BingoClientScript.GenerateCards(CardQuantity, product);
        BingoClientScript.Buy(CardQuantity);
    }

    public void TerminateRound()
    {
    }

    public void ProductsRecieved(ProductResponse productResponse)
    {
        _productResponse = productResponse;
        SetProductsPrice();
        if (_inventoryItems != null)
            SetPowerUps();
    }

    /// <summary>
    /// Empties every slot. Each placed power-up is destroyed, and the button in ListPW with the
    /// same PowerUpId gets one unit back.
    /// </summary>
    public void ClearCards()
    {
        foreach (var card in this.PanelBuyStep2.CardPowerUp)
        {
            PowerUpCardsUI cardPowerUp = card;
            if (cardPowerUp.PowerUpObject != null)
            {
                var item = ListPW.FirstOrDefault(p => p.GetComponent<ButtonPowerUp>().PowerUpId == cardPowerUp.PowerUpObject.GetComponent<ButtonPowerUp>().PowerUpId);
                if (item != null)
                    item.GetComponent<ButtonPowerUp>().Quantity++;

                cardPowerUp.PowerUpObject.SetActive(false);
                Destroy(cardPowerUp.PowerUpObject);
            }

            cardPowerUp.PowerUpObject = null;
            cardPowerUp.EmptyBackground.SetActive(true);
            cardPowerUp.EmptyPowerUp.SetActive(true);
            cardPowerUp.RemoveIcon.SetActive(false);
            // After the reset, only Round slots keep a visible background.
            cardPowerUp.Background.SetActive(cardPowerUp.Type == PowerUpType.Round);
        }

        // Unlocks the first CardQuantity slots, skipping Round ones. For example, a quantity of 2
        // opens indexes 0 and 1. CardPowerUp must therefore hold at least CardQuantity entries.
        for (int c = 0; c < CardQuantity; c++)
        {
            if (this.PanelBuyStep2.CardPowerUp[c].Type == PowerUpType.Round)
                continue;

            this.PanelBuyStep2.CardPowerUp[c].EmptyBackground.SetActive(false);
            this.PanelBuyStep2.CardPowerUp[c].Background.SetActive(true);
        }

        foreach (var pw in ListPW)
        {
            pw.GetComponent<ButtonPowerUp>().Confirmed = false;
            pw.GetComponent<UIPanel>().alpha = 1f;
        }

        // Also sets CurrentCardPowerUp, which RefreshPowerUps reads.
        SetTabActiveRound();
    }

    private void SetPowerUps()
    {
        if (_inventoryItems != null)
        {
            // Replaces the list instead of adding to it, so repeated responses do not duplicate
            // buttons.
            ListPW = new List<GameObject>();

            for (var p = 0; p < TableOfTabPowerUps.gameObject.transform.childCount; p++)
            {
                ButtonPowerUp buttonPWUi = TableOfTabPowerUps.gameObject.transform.GetChild(p).GetComponent<ButtonPowerUp>();
                if (buttonPWUi == null)
                    continue;

                ListPW.Add(TableOfTabPowerUps.gameObject.transform.GetChild(p).gameObject);

                var total = 0;
                // The stock comes from the inventory item whose PrizeId equals the button's
                // PowerUpId. A button with no matching item gets 0.
                var item = _inventoryItems.FirstOrDefault(ii => ii.PrizeId == buttonPWUi.PowerUpId);
                if (item != null)
                    total = Convert.ToInt32(item.Quantity);

                buttonPWUi.Quantity = total;
                buttonPWUi.Confirmed = false;

                buttonPWUi.PanelBuyStep2 = this.PanelBuyStep2;
            }
        }
    }

    /// <summary>
    /// The unit price is the gold-wallet price of the ConstantsId.CartelaSimplesId card, or 0 when
    /// that card or price is absent.
    /// </summary>
    private void SetProductsPrice()
    {
        decimal price = 0;
        var card = _productResponse.Cards.FirstOrDefault(c => c.Id == ConstantsId.CartelaSimplesId);
        if (card != null)
        {
            var productPrice = card.Prices.FirstOrDefault(p => p.WalletId == ConstantsId.WalletIdGold);
            if (productPrice != null)
                price = productPrice.Price;
        }

        // The labels show the cost of 1 to 4 cards with no decimals. A price of 15 gives 15, 30,
        // 45 and 60.
        BuyStep01Amount01.text = price.ToString("0");
        BuyStep01Amount02.text = (price * 2M).ToString("0");
        BuyStep01Amount03.text = (price * 3M).ToString("0");
        BuyStep01Amount04.text = (price * 4M).ToString("0");
    }

    /// <summary>
    /// Puts controls back to their pre-buy state so the player can retry.
    /// </summary>
    public void BuyFailed()
    {
        EnableAllControls();
    }

    public void BuySucess()
    {
        BingoClientScript.RoundPowerUpId = null;
        foreach (var card in PanelBuyStep2.CardPowerUp)
        {
            if (card.PowerUpObject != null)
            {
                if (card.Type == PowerUpType.Card)
                {
                    // CardNumber is 1-based, so card 1 maps to index 0 in UIInterfaceScript.Cards.
                    Card slotCard = BingoClientScript.UIInterfaceScript.Cards[card.CardNumber - 1];
                    if (slotCard != null)
                        slotCard.PowerUpId = card.PowerUpObject.GetComponent<ButtonPowerUp>().PowerUpId;
                }

                card.PowerUpObject.GetComponent<ButtonPowerUp>().Confirmed = true;
            }
        }


        foreach (var card in PanelBuyStep2.CardPowerUp.Where(c => c.PowerUpObject != null))
        {
            PowerUpCardsUI cardPowerUp = card;
            var cardType = cardPowerUp.Type == PowerUpType.Card ? ConstantsId.TargetCard : ConstantsId.TargetRound;
            // The target card is found through the PowerUpId written in the first loop. A Card
            // slot with no matching card is skipped.
            var cardWithPowerUp = BingoClientScript.UIInterfaceScript.Cards.FirstOrDefault(c => c.PowerUpId == cardPowerUp.PowerUpObject.GetComponent<ButtonPowerUp>().PowerUpId);
            if (cardWithPowerUp == null && cardPowerUp.Type == PowerUpType.Card)
                continue;

            // Card power-ups target the matched card's Id, and round power-ups target the current
            // RoundId. Each use reports a quantity of 1.
            int? id = cardPowerUp.Type == PowerUpType.Card ? cardWithPowerUp.Id : BingoClientScript.ServerCurrentState.RoundId;
            decimal quantity = 1;

            BingoClientScript.UsePowerUp(cardPowerUp.PowerUpObject.GetComponent<ButtonPowerUp>().PowerUpId, cardType, id, quantity);
            // RoundPowerUpId was cleared at the start, so it ends holding the last round power-up
            // used in this buy.
            if (cardPowerUp.Type == PowerUpType.Round)
                BingoClientScript.RoundPowerUpId = cardPowerUp.PowerUpObject.GetComponent<ButtonPowerUp>().PowerUpId;
        }
    }

    #region Start/Update

    private void Start()
    {
    }

    private void Update()
    {
    }

    #endregion

}
