using System;

public class RoundResumeItem {
	
	/// <summary>
	/// Both fields start at zero, so an unfilled item reads as wallet 0 with no amount.
	/// </summary>
	public int WalledId = 0;
	public Decimal Amount = 0;
}
