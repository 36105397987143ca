/*
 * Drives one bingo card cell: it shows a Number, listens for balls sorted by BingoClient, and
 * turns a player click into a mark request whose answer comes back through OnMarkResponse. Setting
 * Number subscribes to OnBallSorted and draws the cell, while setting it to null unsubscribes,
 * drops OnNumberMarked handlers, and clears the cell or makes it a miner cell. A click on a
 * sorted, unmarked number sets _waitingResponse and raises OnNumberClicked. OnMarkResponse then
 * either marks the cell and raises OnNumberMarked, or plays the wrong-click effect and re-enables
 * the button. Prize requests that list this cell's number id add a reward object to the client's
 * reward queue.
 */
using UnityEngine;
using System;
using System.Linq;

public class NumberButtonControl : MonoBehaviour {

    public delegate void NumberClickedDelegate(Card card, Number number);
    public delegate void NumberMarkedDelegate(Card card, Number number, CardControler cardControler);

    /// <summary>
    /// Raised only after a "marked" response is accepted, and cleared of all handlers whenever
    /// Number is set to null.
    /// </summary>
    public event NumberMarkedDelegate OnNumberMarked;
    /// <summary>
    /// Raised when a valid click is sent out, before any answer arrives.
    /// </summary>
    public event NumberClickedDelegate OnNumberClicked;

    public Card Card;
    private Number _number;
    private ParticleSystem _sortedEffect;
    public BingoClient BingoClientScript;
    public ParticleSystem SortedEffect;
    public ParticleSystem RightClickEffect;
    public ParticleSystem WrongClickEffect;
    public UILabel NumberLabel;
    public GameObject IconMarked;
    public CardControler CardControlerScript;
    
    /// <summary>
    /// Set when a click is sent and cleared only by ClearPanel and EnablePanel, so repeat clicks
    /// are ignored while a mark is pending.
    /// </summary>
    private bool _waitingResponse;

    protected virtual void RaiseNumberMarked(Card card, Number number, CardControler cardControler)
    {
        if (OnNumberMarked != null)
        {
			OnNumberMarked(card, number, cardControler);
        }
    }

    protected virtual void RaiseNumberClicked(Card card, Number number)
    {
        if (OnNumberClicked != null)
        {
            OnNumberClicked(card, number);
        }
    }

    public Number Number {
        get
        {
            return _number;
        }
        set
        {
            _number = value;
            if (_number != null)
            { 
                // This subscription is removed when Number is set to null or in OnDestroy.
                BingoClientScript.OnBallSorted += OnBallSorted;
                EnablePanel();
            }
            else
            {
                BingoClientScript.OnBallSorted -= OnBallSorted;
				// Emptying the cell detaches every OnNumberMarked handler, so handlers added for
				// the old number cannot fire for a later one.
				OnNumberMarked = null;
                ClearPanel();
				// On a miner card an emptied cell is drawn again as a clickable miner cell instead
				// of staying blank.
				if (Card.Miner)
				{
					SetMiner();
				}
            }
        }
    }

    public void SetMiner()
    {
        EnablePanel();
    }

    public void OnBallSorted(string ball)
    {
        // The ball string is parsed with Convert.ToInt32, so "07" matches DozenNumber 7 and a
        // non-numeric string throws FormatException. The handler is only subscribed while _number
        // is non-null.
        if (_number.DozenNumber == Convert.ToInt32(ball))
        {
            NumberHint();
            _number.Sorted = true;
            // The auto marker goes through OnClick, so it passes the same sorted, unmarked and
            // pending checks as a player click.
            if (Card.AutoMarker)
            {
                OnClick();
            }
        }
    }

    public void ClearPanel()
    {
        _waitingResponse = false;
        GetComponent<Collider>().enabled = false;
        NumberLabel.text = string.Empty;
        // Alpha goes back to 1, undoing the 0.4 dimming applied when a number is marked.
        NumberLabel.color = new Color(NumberLabel.color.r, NumberLabel.color.g, NumberLabel.color.b, 1);
        GetComponent<UIButtonColor>().enabled = false;
        GetComponent<UIButtonScale>().enabled = false;
        GetComponent<ButtonPlaySound>().enabled = false;
        GetComponent<UIPlayTween>().enabled = false;
        GetComponent<UIPlayAnimation>().enabled = false;
        IconMarked.SetActive(false);
    }

    private void EnablePanel()
    {
        _waitingResponse = false;
        if(_number != null)
        {
            // Pads to two digits, so 5 shows as "05". OnClick treats a non-empty label as a drawn
            // cell.
            NumberLabel.text = string.Format("{0:00}", _number.DozenNumber);
            NumberLabel.color = new Color(NumberLabel.color.r, NumberLabel.color.g, NumberLabel.color.b, 1);
            EnableNumber();
            // An already marked number spawns an extra ball prefab chosen by Card.ExtraBalls: 2
            // gives ExtraBall2, 4 gives ExtraBall4, and any other value gives ExtraBall1. The cell
            // is then dimmed and disabled, and the method returns before the enable steps below.
            if (_number.Marked)
            {
                GameObject prefabNumberUI = CardControlerScript.ExtraBall1;

                if (Card.ExtraBalls == 2)
                {
                    prefabNumberUI = CardControlerScript.ExtraBall2;
                }

                if (Card.ExtraBalls == 4)
                {
                    prefabNumberUI = CardControlerScript.ExtraBall4;
                }
				
				prefabNumberUI = Instantiate(prefabNumberUI);
                prefabNumberUI.transform.parent = gameObject.transform.parent;
                prefabNumberUI.transform.localPosition = new Vector3(0, 0, -1.7f);
                prefabNumberUI.transform.localScale = new Vector3(1, 1, 1);
                NumberLabel.color = new Color(NumberLabel.color.r, NumberLabel.color.g, NumberLabel.color.b, 0.4f);
                DisableNumber();
                IconMarked.SetActive(true);
                return;
            }
        }
        GetComponent<UIButtonColor>().enabled = true;
        GetComponent<UIButtonScale>().enabled = true;
        GetComponent<ButtonPlaySound>().enabled = true;
        GetComponent<UIPlayTween>().enabled = true;
        GetComponent<UIPlayAnimation>().enabled = true;

        GetComponent<Collider>().enabled = true;
        IconMarked.SetActive(false);

		// A miner card cell without a number gets the Miner prefab beside it, and its button is
		// left enabled so a click reaches the miner branch of OnClick.
		if(Card.Miner && _number == null)
		{
			GameObject prefabNumberUI = Instantiate(CardControlerScript.Miner);
			prefabNumberUI.transform.parent = gameObject.transform.parent;
			prefabNumberUI.transform.localPosition = new Vector3(0, 0, -1.7f);
			prefabNumberUI.transform.localScale = new Vector3(1, 1, 1);
		}
    }

    private void NumberHint()
    {
        // Kept in _sortedEffect so MarkNumber can stop it once the number is marked.
        if (!_number.Marked && Card.NumberHint)
        {
            _sortedEffect = Instantiate(SortedEffect);

            _sortedEffect.transform.parent = transform;
            _sortedEffect.transform.localPosition = new Vector3(0, 0, -5.0f);
            _sortedEffect.transform.localScale = new Vector3(1, 1, 1);
            _sortedEffect.Play();
        }
    }
    
    /// <summary>
    /// Turning off the collider is what stops clicks. EnableNumber turns the same components back
    /// on.
    /// </summary>
    public void DisableNumber()
    {
        GetComponent<Collider>().enabled = false;
        GetComponent<UIButtonColor>().enabled = false;
        GetComponent<UIButtonScale>().enabled = false;
        GetComponent<ButtonPlaySound>().enabled = false;
        GetComponent<UIPlayTween>().enabled = false;
        GetComponent<UIPlayAnimation>().enabled = false;
    }

    public void EnableNumber()
    {
        GetComponent<UIButtonColor>().enabled = true;
        GetComponent<UIButtonScale>().enabled = true;
        GetComponent<ButtonPlaySound>().enabled = true;
        GetComponent<UIPlayTween>().enabled = true;
        GetComponent<UIPlayAnimation>().enabled = true;

        GetComponent<Collider>().enabled = true;
    }

    public void MarkNumber()
    {
        ParticleSystem rightClickEffect = Instantiate(RightClickEffect);
        rightClickEffect.transform.parent = transform;
        rightClickEffect.transform.localPosition = new Vector3(0, 0, -3.0f);
        rightClickEffect.transform.localScale = new Vector3(1, 1, 1);
        rightClickEffect.Play();
        NumberLabel.color = new Color(NumberLabel.color.r, NumberLabel.color.g, NumberLabel.color.b, 0.4f);
        DisableNumber();
        IconMarked.SetActive(true);
		if(_sortedEffect != null && _sortedEffect.isPlaying)
		{
			_sortedEffect.Stop();
		}
    }

    public void OnMarkResponse(MarkResponse markResponse)
    {
        // A response for another number id, or one that arrives after the cell was cleared, is
        // ignored.
        if (_number == null || markResponse.Id != _number.Id) 
        {
            return;
        }

        // Any Response value other than "marked" is treated as a refusal.
        if(markResponse.Response == "marked")
        {
            _number.Marked = true;
            MarkNumber();
            RaiseNumberMarked(Card, _number, this.CardControlerScript);
        }
        else
        {
            WrongClick();
            EnableNumber();
        }
    }

    public void PrizeRewardEffect(int? prizeId, decimal? amount, int numbersCount)
    {
        GameObject prefabPrizeReward = null;
        // If no prize matches the id, nothing is shown.
        PrizeData prizeData = BingoClientScript.ProductResponse.Prizes.FirstOrDefault(p => p.Id == prizeId);
        GameObject walletPrize = null;
        if (prizeData == null)
        {
            return;
        }

        // The wallet picks both the icon prefab and the target the reward flies to. A wallet
        // outside these four leaves walletPrize null and ends the method.
        if (prizeData.WalletId == ConstantsId.WalletIdXp)
        {
            prefabPrizeReward = CardControlerScript.XP;
            walletPrize = BingoClientScript.WalletXP;
        }

        if (prizeData.WalletId == ConstantsId.WalletIdPlatinum)
        {
            prefabPrizeReward = CardControlerScript.PlatinumCoin;
            walletPrize = BingoClientScript.WalletPlatinum;
        }

        if (prizeData.WalletId == ConstantsId.WalletIdGold)
        {
            prefabPrizeReward = CardControlerScript.GoldenCoin;
            walletPrize = BingoClientScript.WalletGold;
        }

        if (prizeData.WalletId == ConstantsId.WalletIdLucky)
        {
            prefabPrizeReward = CardControlerScript.FourLeafClover;
            walletPrize = BingoClientScript.WalletLucky;
        }

        if (walletPrize == null)
        {
            return;
        }
		
		GameObject result = Instantiate(CardControlerScript.PrizeRewardUI);
        result.transform.parent = gameObject.transform;
        result.GetComponent<PrizeReward>().BingoClientScript = BingoClientScript;
        result.GetComponent<PrizeReward>().WalletId = prizeData.WalletId;
        // The amount is split evenly across the prize's numbers, and a missing amount falls back
        // to DefaultAmount. For example, 10 over 4 numbers gives 2.5 per cell. If numbersCount is
        // 0 and an amount is present, decimal division throws.
        result.GetComponent<PrizeReward>().Amount = (amount ?? prizeData.DefaultAmount) / numbersCount;
		
		GameObject imagemPremio = Instantiate(prefabPrizeReward);
        imagemPremio.transform.parent = result.GetComponent<PrizeReward>().IconParent.transform;
        imagemPremio.transform.localPosition = Vector3.zero;
        imagemPremio.transform.localScale = new Vector3(1, 1, 1);

        // Shows at most two decimals: 2.5 becomes "+2.5" and 10/3 becomes "+3.33".
        result.GetComponent<PrizeReward>().RewardLabel.text = string.Format("+{0:0.##}", (amount ?? prizeData.DefaultAmount) / numbersCount);
        // The reward stays inactive until the queue activates it.
        result.SetActive(false);
        result.transform.localPosition = Vector3.zero;
        result.transform.localScale = new Vector3(1, 1, 1);
        result.GetComponent<PrizeReward>().Target = walletPrize;
        BingoClientScript.PrizeRewardQueue.AddToQueue(result);
        return;
    }

    public void PrizeReward(PrizeRequest prizeRequest)
    {
        // Only cells whose number id appears in the request react, and each one queues its own
        // share.
        if (Number == null || prizeRequest.Numbers.All(n => n != Number.Id))
        {
            return;
        }
        PrizeRewardEffect(prizeRequest.PrizeId, prizeRequest.Amount, prizeRequest.Numbers.Count);
    }

    private void NumberMarked()
    {
        RaiseNumberClicked(Card, _number);
    }

    // Use this for initialization
    void Start () {
        // Cells that have a number, or sit on a miner card, were already drawn by the Number
        // setter, so only empty ordinary cells are cleared here.
        if (_number == null && !Card.Miner)
        {
            ClearPanel();
        }
    }
    
    // Update is called once per frame
    void Update ()
    {

    }

    protected void WrongClick()
    {
        ParticleSystem wrongClickEffect = Instantiate(WrongClickEffect);
        wrongClickEffect.transform.parent = transform;
        wrongClickEffect.transform.localPosition = new Vector3(0, 0, -3.0f);
        wrongClickEffect.transform.localScale = new Vector3(1, 1, 1);
        wrongClickEffect.Play();
    }

    private void OnClick()
    {
        // For an empty cell only a miner card acts. It requests the miner prize, queues the miner
        // reward with DefaultAmount over a count of 1, and marks the cell at once without waiting
        // for a response.
        if (_number == null)
        {
			if(Card.Miner)
			{
				BingoClientScript.PrizeMiner(Card);
				PrizeRewardEffect(ConstantsId.PrizeIdMiner, null, 1);
				MarkNumber();
			}
            return;
			
        }

		// An empty label means a cleared cell, so clicks on it do nothing.
		if (NumberLabel.text != string.Empty)
		{ 
			if (_number.Sorted)
			{
                if (!_number.Marked && !_waitingResponse)
                {
                    _waitingResponse = true;
                    NumberMarked();
                }
			} else {
				// Clicking a number whose ball has not been sorted only plays the wrong-click
				// effect and sends nothing.
				WrongClick();
			}
		}
    }

    private void OnDestroy()
    {
        // The cell unsubscribes only when it still holds a number, which matches when the setter
        // subscribed.
        if (_number != null)
        {
            BingoClientScript.OnBallSorted -= OnBallSorted;
        }
    }
}
