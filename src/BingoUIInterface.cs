/*
 * Declares what a bingo game screen exposes to the rest of the client. It holds references to the
 * gameplay, buy-card, store, main and waiting views, the ball globe and drawn-ball spots, card
 * prefabs and instances, prize banners, wallet and level widgets, and dissolve colours and speeds.
 * Its methods cover a round from countdown and start, through each drawn ball, number marks and
 * Bingo or Linha wins, to round over. They also cover wallet refresh, card rebuild and the four
 * store steps.
 */
using System.Collections.Generic;
using UnityEngine;

public enum DirectionEnum
{
	Right,
	Left
}

public interface IBingoUIInterface
{
	GameObject UIGamePlay { get; set; }

	BuyCardControler UIBuyCard { get; set; }

	StoreParentControl UIStore { get; set; }

	BingoClient BingoClientScript { get; set; }

	GameObject RespawPointBallsGlobe { get; set; }
	GameObject BallSortedSpaw { get; set; }

	GameObject BallSortedSpot { get; set; }

	List<GameObject> BallsGlobe { get; set; }

	BallAudios BallAudios { get; set; }
	List<GameObject> Balls { get; set; }

	/// <summary>
	/// Each prize banner below is a PrizeUIControl, so calling Active on one puts it on a
	/// PrizeUIQueueManager queue instead of showing it at once.
	/// </summary>
	PrizeUIControl BingoUIControlScript { get; set; }
	PrizeUIControl LinhaUIControlScript { get; set; }
	PrizeUIControl LinhaDuplaUIControlScript { get; set; }
	PrizeUIControl BonusUIControlScriptx2 { get; set; }
	PrizeUIControl BonusUIControlScriptx3 { get; set; }
	PrizeUIControl BonusUIControlScriptx4 { get; set; }
	PrizeUIControl LevelUpUIControlScript { get; set; }
	PrizeUIControl DailyBonusUIControlScript { get; set; }
	PrizeUIControl FidelityBonusControlScript { get; set; }

	List<GameObject> FireWorks { get; set; }
	GameObject FireWorksParent { get; set; }

	GameObject CardPrefab { get; set; }

	List<Card> Cards { get; set; }
	List<GameObject> CardsGameObject { get; set; }

	List<GameObject> CardsControlerPosition { get; set; }

	UILabel LabelWalletGold { get; set; }

	UILabel LabelWalletPlatinum { get; set; }

	UILabel LabelWalletLucky { get; set; }

	UILabel LabelLevel { get; set; }

	UISlider SliderXp { get; set; }

	UILabel LabelRoundCountDown { get; set; }

	GameObject UIRoundCountDown { get; set; }

	GameObject UIFaceBookFriends { get; set; }

	GameObject UIMain { get; set; }

	GameObject UIWaitForConnection { get; set; }

	/// <summary>
	/// The round summary is also a PrizeUIControl, so it gets the same timed show and fade as the
	/// prize banners.
	/// </summary>
	PrizeUIControl UIRoundSumary { get; set; }

	Texture2D DissolvePattern { get; set; }
	Color DissolveEmissionColor1 { get; set; }
	Color DissolveEmissionColor2 { get; set; }
	Color DissolveEmissionColor3 { get; set; }

	Color DissolveEmissionColor4 { get; set; }
	Color DissolveEmissionColor5 { get; set; }
	Color DissolveEmissionColor6 { get; set; }

	Color DissolveEmissionColor7 { get; set; }
	Color DissolveEmissionColor8 { get; set; }
	Color DissolveEmissionColor9 { get; set; }

	SoundEffects SoundEffectsScript { get; set; }

	float DissolveSpeed { get; set; }

	float SpinSpeed { get; set; }

	void SortedBall(string ball);

	void InstantiateBalls();

	void SpawBallsInGlobe();

	void StartingRound();

	void StartRound(List<int> steps);

	void RoundOver();

	/// <summary>
	/// Returns an IEnumerator, so it can be started with StartCoroutine to run across frames.
	/// </summary>
	System.Collections.IEnumerator StopRound();

	void CanBuyCard(bool canBuy);

	void CanAcessStore(bool canAcess);

	void OnNumberMarked(Card card, Number number, CardControler cardControler);

	void Bingo(Card card, Number number);
	void Linha(Card card, Number number);
	void ShowFireWorks(int times);
	void Dropball(string ball);
	void DestroyUICards();
	void GenerateUICards();
	void UpdateWallets();
	void RoundCountDown(string message);
	/// <summary>
	/// StoreParentControl has methods with these names and shapes, and it only keeps the last value
	/// it receives.
	/// </summary>
	void ProductsRecieved(ProductResponse productResponse);
	void InventoryRecieved(List<InventoryItem> inventoryItems);
	/// <summary>
	/// UIStore is a StoreParentControl, whose ShowStep01 to ShowStep04 each slide the store in with
	/// just the matching step panel visible.
	/// </summary>
	void ShowStoreStep01();
	void ShowStoreStep02();
	void ShowStoreStep03();
	void ShowStoreStep04();
	void HideStore();
	void ShowUIMain();
}
