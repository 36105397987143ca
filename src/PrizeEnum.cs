/// <summary>
/// Names for prize id numbers, from Card (1) to Lucky2Lines (28).
/// </summary>
public enum PrizeEnum
{
    Card = 1,
    Line2 = 2,
    Line1 = 3,
    Number = 4,
    Miner = 24,
    Bingo = 26,
    Lucky1Line = 27,
    Lucky2Lines = 28
}
