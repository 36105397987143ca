/// <summary>
/// Power-up ids. AutoMarker and AutoMarker1Card share 25, so they are the same value.
/// </summary>
public enum PowerUpsEnum
{
    DoubleXp = 9,
    QuadrupleLucky = 10,
    HintNumber = 11,
    Sorte3 = 12,
    Sorte5 = 13,
    Sorte10 = 14,
    DoubleWalletXp = 18,
    AutoMarker = 25,
    AutoMarker1Card = 25
}
