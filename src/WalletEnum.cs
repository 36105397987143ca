/// <summary>
/// Wallet ids: Gold 1, Money 2, Lucky 3 and XP 4.
/// </summary>
public enum WalletEnum
{
    Gold = 1,
    Money = 2,
    Lucky = 3,
    XP = 4
}
