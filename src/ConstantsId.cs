/// <summary>
/// Numeric ids for cards, wallets, power-ups, reward targets and prizes. Wallets are found by
/// comparing the server-sent WalletId with these values, so each must equal the server's id.
/// </summary>
internal class ConstantsId{
	
	// CARTELAS
	public const int CartelaSimplesId = 1;

	// WALLETS
	public const int WalletIdGold = 2;
	/// <summary>
	/// Platinum is 1 and gold is 2, so always refer to them by name.
	/// </summary>
	public const int WalletIdPlatinum = 1;
	public const int WalletIdLucky = 3;
	public const int WalletIdXp = 4;

	// POWERUP CARDS
	public const int CardPowerUpId2XXp = 2; // RND_XP2X
	public const int CardPowerUpId4XLucky = 4; // CARD_LUCKY4X
	public const int CardPowerUpId1XExtraBall = 6; // XB_1X
	public const int CardPowerUpId2XExtraBall = 7; // XB_2X
	public const int CardPowerUpId4XExtraBall = 8; // XB_4X
	public const int CardPowerUpId2XXp2XLucky = 9; // CARD_XP2X_LUCKY2X
	public const int CardPowerUpIdMiner = 10;

	// POWERUP ROUNDS
	public const int RoundPowerUpId2XXp = 3; // RND_XP2X
	/// <summary>
	/// Round power-ups share the number range with card ones: round double XP is 3, while the card
	/// one is 2.
	/// </summary>
	public const int RoundPowerUpIdNumberHint = 5; // hint
	public const int RoundPowerUpIdAutoMarker = 11;


	// CASH TARGETS
	public const int TargetCard = 1;	// si target = 1; should reward to card
	public const int TargetRound = 2;	// si target = 2; should reward to round
	public const int TargetWallet = 3;// si target = 3; should reward for wallet

	// PRIZES
	public const int PrizeIdBingo = 1;
	public const int PrizeIdLinhaDupla = 2;
	public const int PrizeIdLinha = 3;
	public const int PrizeIdXp = 4;
	public const int PrizeIdLucky = 5;
	public const int PrizeIdNumberX2 = 6;
	public const int PrizeIdNumberX3 = 7;
	public const int PrizeIdNumberX4 = 8;

	// PROMOTIONS
	public const int PrizeId2XXp = 9;
	public const int PrizeId4XLucky = 10;
	public const int PrizeIdNumberHint = 11;
	public const int PrizeId1ExtraBall = 12;
	public const int PrizeId2ExtraBall = 13;
	public const int PrizeId4ExtraBall = 14;

	// RAILS
	public const int PrizeId2XXp2XLucky = 18;
	public const int PrizeId1Gold = 19;
	public const int PrizeId2Gold = 20;
	public const int PrizeId3Gold = 21;

	// VAULT
	public const int PrizeIdVault = 22;

	// RAILS
	public const int PrizeId1Platinum = 23;
	public const int PrizeIdMiner = 24;

	// AUTO MARKER
	public const int PrizeIdAutoMarker = 25;

	// WIN XP
	public const int PrizeIdBingoXP = 26;
	public const int PrizeIdLinhaXP = 27;
	public const int PrizeIdLinhaDuplaXP = 28;
}
