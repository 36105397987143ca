/*
 * Builds and refreshes a 9×3 bingo card grid. Assigning Card either creates one background object
 * per cell or reuses the existing ones. It then binds each card number to the NumberButtonControl
 * in its cell and places power-up or wallet icons on cells whose number carries a prize. Cell
 * backgrounds alternate between two prefabs in a checkerboard. The ball, click and mark-response
 * event links are removed before being re-added, so assigning cards repeatedly does not stack
 * those handlers. RoundOver disables the cell buttons, and OnDestroy unhooks the ball event and
 * destroys the cell objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class CardControler: MonoBehaviour
{
    public GameObject GoldenCoin;
    public GameObject FourLeafClover;
    public GameObject PlatinumCoin;
    public GameObject XP;
    public GameObject Miner;
    public GameObject ExtraBall1;
    public GameObject ExtraBall2;
    public GameObject ExtraBall4;
    /// <summary>
    /// Maps a prize's PrizeId to the prefab shown on its cell, matched against PowerUpCard.Id; the
    /// first match wins.
    /// </summary>
    public List<PowerUpCard> PowerUps;
    public GameObject PrizeRewardUI;
    public GameObject LineMarkedUI;
    private Card _card;
    public BingoClient BingoClientScript;

    //Background
    public GameObject NumberBackgroundType1;
    public GameObject NumberBackgroundType2;

    /// <summary>
    /// There are 27 cells, 9 columns (X 1 to 9) by 3 rows (Y 1 to 3), matched to card numbers by X
    /// and Y. NumberBackgroundParent starts null here and must point at a scene object before a
    /// card is assigned, because SetBackground and SetNumbers read its transform. NumberGameObject
    /// is filled in by SetBackground.
    /// </summary>
    public List<FrameNumber> FrameNumbers = new List<FrameNumber>() {
        new FrameNumber(){X = 1, Y = 1, NumberBackgroundParent = null, NumberGameObject = null},
        new FrameNumber(){X = 2, Y = 1, NumberBackgroundParent = null, NumberGameObject = null},
        new FrameNumber(){X = 3, Y = 1, NumberBackgroundParent = null, NumberGameObject = null},
        new FrameNumber(){X = 4, Y = 1, NumberBackgroundParent = null, NumberGameObject = null},
        new FrameNumber(){X = 5, Y = 1, NumberBackgroundParent = null, NumberGameObject = null},
        new FrameNumber(){X = 6, Y = 1, NumberBackgroundParent = null, NumberGameObject = null},
        new FrameNumber(){X = 7, Y = 1, NumberBackgroundParent = null, NumberGameObject = null},
        new FrameNumber(){X = 8, Y = 1, NumberBackgroundParent = null, NumberGameObject = null},
        new FrameNumber(){X = 9, Y = 1, NumberBackgroundParent = null, NumberGameObject = null},

        new FrameNumber(){X = 1, Y = 2, NumberBackgroundParent = null, NumberGameObject = null},
        new FrameNumber(){X = 2, Y = 2, NumberBackgroundParent = null, NumberGameObject = null},
        new FrameNumber(){X = 3, Y = 2, NumberBackgroundParent = null, NumberGameObject = null},
        new FrameNumber(){X = 4, Y = 2, NumberBackgroundParent = null, NumberGameObject = null},
        new FrameNumber(){X = 5, Y = 2, NumberBackgroundParent = null, NumberGameObject = null},
        new FrameNumber(){X = 6, Y = 2, NumberBackgroundParent = null, NumberGameObject = null},
        new FrameNumber(){X = 7, Y = 2, NumberBackgroundParent = null, NumberGameObject = null},
        new FrameNumber(){X = 8, Y = 2, NumberBackgroundParent = null, NumberGameObject = null},
        new FrameNumber(){X = 9, Y = 2, NumberBackgroundParent = null, NumberGameObject = null},

        new FrameNumber(){X = 1, Y = 3, NumberBackgroundParent = null, NumberGameObject = null},
        new FrameNumber(){X = 2, Y = 3, NumberBackgroundParent = null, NumberGameObject = null},
        new FrameNumber(){X = 3, Y = 3, NumberBackgroundParent = null, NumberGameObject = null},
        new FrameNumber(){X = 4, Y = 3, NumberBackgroundParent = null, NumberGameObject = null},
        new FrameNumber(){X = 5, Y = 3, NumberBackgroundParent = null, NumberGameObject = null},
        new FrameNumber(){X = 6, Y = 3, NumberBackgroundParent = null, NumberGameObject = null},
        new FrameNumber(){X = 7, Y = 3, NumberBackgroundParent = null, NumberGameObject = null},
        new FrameNumber(){X = 8, Y = 3, NumberBackgroundParent = null, NumberGameObject = null},
        new FrameNumber(){X = 9, Y = 3, NumberBackgroundParent = null, NumberGameObject = null},
    };

    //Events Handler
    public delegate void BingoDelegate(Card card, Number number);
    public event BingoDelegate OnBingo;
    public delegate void LinhaDelegate(Card card, Number number);
    public event LinhaDelegate OnLinha;

    //Events Handler
    public virtual void RaiseBingo(Card card, Number number)
    {
        // Skips the call when nothing has subscribed; invoking a null event would throw
        // NullReferenceException.
        if (OnBingo != null)
        {
            OnBingo(card, number);
        }
    }

    public virtual void RaiseLinha(Card card, Number number)
    {
        if (OnLinha != null)
        {
            OnLinha(card, number);
        }
    }

    public Card Card
    {
        get
        {
            return _card;
        }

        set
        {
            _card = value;
            // Removing before adding keeps a single OnBallSorted subscription however many times a
            // card is assigned. BingoClientScript must already be set, or this line throws.
            BingoClientScript.OnBallSorted -= OnBallSorted;
            BingoClientScript.OnBallSorted += OnBallSorted;
            // Rebuilds the grid for the new card. It must come after the assignment because
            // SetNumbers reads _card.
            SetNumbers();
        }
    }

    public void OnBallSorted(string ball)
    {
    }

    public void OnNumberMarked(Card card, Number number)
    {
    }

    public void Start()
    {

    }

    /// <summary>
    /// Runs at round end to disable each cell's button; cells that have no object yet are skipped.
    /// </summary>
    public void RoundOver()
    {
        foreach (FrameNumber frameNumber in FrameNumbers)
        {
            if (frameNumber.NumberGameObject == null)
                continue;
            
            NumberButtonControl ncs = frameNumber.NumberGameObject.GetComponentInChildren<NumberButtonControl>();                            
            if(ncs == null)
                return;

            ncs.DisableNumber();
        }
         
    }

    public void Line(int line)
    {
        print("linha!");
    }

    public void Bingo()
    {
        print("BINGO!");
    }  

    private void SetBackground()
    {        
        foreach (FrameNumber frameNumber in FrameNumbers)
        {                                         
            GameObject background;
            // Checkerboard choice. X=1,Y=1 gives (2-1)%2=1 and picks Type1; X=2,Y=1 gives 0 and
            // picks Type2, so neighbouring cells alternate in both directions.
            int cor = ((frameNumber.X + frameNumber.Y) - 1) % 2;
            if (cor == 0)      
                background = (GameObject)Instantiate(NumberBackgroundType2, Vector3.zero, Quaternion.identity);
            else
                background = (GameObject)Instantiate(NumberBackgroundType1, Vector3.zero, Quaternion.identity);
            // The object stays inactive while it is reparented and reset to local origin and unit
            // scale, and is activated only once it is in place under the cell's parent.
            background.SetActive(false);
            background.transform.parent = frameNumber.NumberBackgroundParent.transform;
            background.transform.localPosition = Vector3.zero;
            background.transform.localScale = new Vector3(1, 1, 1);                                    
            background.SetActive(true);

            // This background becomes the cell's object; SetNumbers later finds the button inside
            // it with GetComponentInChildren.
            frameNumber.NumberGameObject = background;

            NumberButtonControl ScriptFront = frameNumber.NumberGameObject.GetComponentInChildren<NumberButtonControl>();
            ScriptFront.CardControlerScript = this;
            // Each new button is subscribed to prize rewards here. SetBackground only runs when no
            // cell has an object yet.
            BingoClientScript.OnPrizeReward += ScriptFront.PrizeReward;
            ScriptFront.Card = _card;
            ScriptFront.BingoClientScript = BingoClientScript;            
        }
    }

    private void RemoveBackground()
    {        
        foreach (FrameNumber frameNumber in FrameNumbers)
        {
            if(frameNumber.NumberGameObject != null)
                Destroy(frameNumber.NumberGameObject);
        }
    }

    private void SetNumbers()
    {                                                   
        // The first assignment builds the cells; later ones reuse them. On reuse, each button's
        // number is cleared and every other child of the cell's parent is destroyed, which removes
        // the icons placed for the previous card. The reuse branch assumes every cell already has
        // an object.
        if (FrameNumbers.Count(fn => fn.NumberGameObject != null) == 0)
            SetBackground();
        else
        {
            foreach (FrameNumber frameNumber in FrameNumbers)
            {
                NumberButtonControl ncs = frameNumber.NumberGameObject.GetComponentInChildren<NumberButtonControl>();
                ncs.Number = null;
                for (int c = frameNumber.NumberBackgroundParent.transform.childCount - 1; c >= 0; c--)
                    if (frameNumber.NumberBackgroundParent.transform.GetChild(c).gameObject != frameNumber.NumberGameObject)
                        Destroy(frameNumber.NumberBackgroundParent.transform.GetChild(c).gameObject);
            }
        }

        // Card numbers with no cell at their X,Y are ignored.
        foreach (Number number in _card.Numbers)
        {            
            FrameNumber NumberToModify = FrameNumbers.FirstOrDefault(n => n.X == number.X && n.Y == number.Y);
            if(NumberToModify != null)
            {
                NumberButtonControl ncs = NumberToModify.NumberGameObject.GetComponentInChildren<NumberButtonControl>();                            

                // Click and mark-response links are removed first, so a cell reused for a new card
                // keeps one handler of each.
                ncs.OnNumberClicked -= BingoClientScript.OnNumberClicked;
                ncs.OnNumberClicked += BingoClientScript.OnNumberClicked;
                ncs.OnNumberMarked += BingoClientScript.UIInterfaceScript.OnNumberMarked;
                BingoClientScript.OnMarkResponse -= ncs.OnMarkResponse;
                BingoClientScript.OnMarkResponse += ncs.OnMarkResponse;

                ncs.Number = number;

                // Icon choice: the first prize whose Numbers include this DozenNumber picks a
                // power-up by PrizeId. If no power-up matches, each wallet type (gold, lucky, XP,
                // platinum) that has a prize on this number adds its own icon, so one cell can
                // show several.
                if (_card.Prizes != null && _card.Prizes.Count > 0)
                {                                                                                
                    Prize currenctPrize = _card.Prizes.FirstOrDefault(p => p.Numbers.Any(n => n == number.DozenNumber));                                                                            
                    GameObject poweruCardRef = null;
                    if (currenctPrize != null)
                        poweruCardRef = PowerUps.Where(pu => pu.Id == currenctPrize.PrizeId).Select(pu => pu.PowerUp).FirstOrDefault();
                    if (poweruCardRef != null)
                    {
                        // Icons become siblings of the background under the cell parent, at local
                        // origin and unit scale. That placement is what lets the reuse branch
                        // above find and destroy them.
                        GameObject powerup = Instantiate(poweruCardRef);
                        powerup.transform.parent = NumberToModify.NumberGameObject.transform.parent;
                        powerup.transform.localPosition = Vector3.zero;
                        powerup.transform.localScale = new Vector3(1, 1, 1);
                    }
                    else
                    {
                        if (_card.Prizes.Count(p => p.WalletId == ConstantsId.WalletIdGold && p.Numbers.Any(n => n == number.DozenNumber)) > 0)
                        {
                            GameObject coin = Instantiate(GoldenCoin);
                            coin.transform.parent = NumberToModify.NumberGameObject.transform.parent;
                            coin.transform.localPosition = Vector3.zero;
                            coin.transform.localScale = new Vector3(1, 1, 1);
                        }

                        if (_card.Prizes.Count(p => p.WalletId == ConstantsId.WalletIdLucky && p.Numbers.Any(n => n == number.DozenNumber)) > 0)
                        {
                            GameObject coin = Instantiate(FourLeafClover);
                            coin.transform.parent = NumberToModify.NumberGameObject.transform.parent;
                            coin.transform.localPosition = Vector3.zero;
                            coin.transform.localScale = new Vector3(1, 1, 1);
                        }

                        if (_card.Prizes.Count(p => p.WalletId == ConstantsId.WalletIdXp && p.Numbers.Any(n => n == number.DozenNumber)) > 0)
                        {
                            GameObject coin = Instantiate(XP);
                            coin.transform.parent = NumberToModify.NumberGameObject.transform.parent;
                            coin.transform.localPosition = Vector3.zero;
                            coin.transform.localScale = new Vector3(1, 1, 1);
                        }

                        if (_card.Prizes.Count(p => p.WalletId == ConstantsId.WalletIdPlatinum && p.Numbers.Any(n => n == number.DozenNumber)) > 0)
                        {
                            GameObject coin = Instantiate(PlatinumCoin);
                            coin.transform.parent = NumberToModify.NumberGameObject.transform.parent;
                            coin.transform.localPosition = Vector3.zero;
                            coin.transform.localScale = new Vector3(1, 1, 1);
                        }
                    }
                }                                               
            }            
        }

        // Clears any button whose number is null or is not among the card's numbers, so cells this
        // card does not use hold no number.
        foreach (FrameNumber frameNumber in FrameNumbers)
        {
            NumberButtonControl numberScript = frameNumber.NumberGameObject.GetComponentInChildren<NumberButtonControl>();            

            if ((numberScript.Number != null && _card.Numbers.All(n => n != numberScript.Number)) ||
                numberScript.Number == null)            
           {
                numberScript.Number = null;                
           }
        }
    }

    private void OnDestroy()
    {
        // Unhooks from BingoClient so it stops calling into this component, then destroys the cell
        // objects.
        BingoClientScript.OnBallSorted -= OnBallSorted;
        RemoveBackground();
    }
}
