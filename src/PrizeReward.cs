/*
 * Animates a prize pickup toward a target and credits it to a wallet when it arrives. Start hands
 * the movement to a SlowMoveEffect on the same object. FixedUpdate then watches Lag, and once Lag
 * reaches the target it asks BingoClient to add the amount, plays the coin sound for that wallet,
 * refreshes the wallet labels and destroys the object.
 */
using System;
using UnityEngine;

public class PrizeReward : MonoBehaviour
{
	public BingoClient BingoClientScript;
	/// <summary>
	/// A null WalletId or Amount reaches AddAmountToWallet as 0 through Convert, and a null wallet
	/// matches no case, so no sound plays.
	/// </summary>
	public int? WalletId;
	public decimal? Amount;
	public DateTime LastTimeServerUpdateWallets;
	public float TimeToGo = 0.0f;

	public UILabel RewardLabel;
	public GameObject IconParent;
	public GameObject Target;
	public GameObject Lag;


	// Use this for initialization
	void Start()
	{
		var move = gameObject.GetComponent<SlowMoveEffect>();
		move.StartPosition = Target.transform.position;
		// Invert mode keeps the object's current spot as the rest point and glides it toward the
		// target's position.
		move.StartMove(false, true);
	}

	void FixedUpdate()
	{
		// Both checks allow 0.1 units of slack below the target, so arrival counts once Lag's x
		// and y are each at least the target's minus 0.1.
		if (Lag.transform.position.y >= Target.transform.position.y - 0.1f)
		{
			if (Lag.transform.position.x >= Target.transform.position.x - 0.1f)
			{
				BingoClientScript.AddAmountToWallet(Convert.ToInt32(WalletId), Convert.ToDecimal(Amount), LastTimeServerUpdateWallets);

				// Sound
				var prizeRewardAudioSource = BingoClientScript.gameObject.GetComponent<AudioSource>();
				// Each wallet id has its own clip, and a missing clip is skipped so PlayOneShot
				// never receives null.
				switch (WalletId)
				{
					case ConstantsId.WalletIdGold:
						if (BingoClientScript.UIInterfaceScript.SoundEffectsScript.CoinGold != null)
							prizeRewardAudioSource.PlayOneShot(
								BingoClientScript.UIInterfaceScript.SoundEffectsScript.CoinGold,
								BingoClientScript.SoundEffectVolume);
						break;
					case ConstantsId.WalletIdXp:
						if (BingoClientScript.UIInterfaceScript.SoundEffectsScript.CoinXP != null)
							prizeRewardAudioSource.PlayOneShot(
								BingoClientScript.UIInterfaceScript.SoundEffectsScript.CoinXP,
								BingoClientScript.SoundEffectVolume);
						break;
					case ConstantsId.WalletIdPlatinum:
						if (BingoClientScript.UIInterfaceScript.SoundEffectsScript.CoinPlatinum != null)
							prizeRewardAudioSource.PlayOneShot(
								BingoClientScript.UIInterfaceScript.SoundEffectsScript.CoinPlatinum,
								BingoClientScript.SoundEffectVolume);
						break;
					case ConstantsId.WalletIdLucky:
						if (BingoClientScript.UIInterfaceScript.SoundEffectsScript.CoinLucky != null)
							prizeRewardAudioSource.PlayOneShot(
								BingoClientScript.UIInterfaceScript.SoundEffectsScript.CoinLucky,
								BingoClientScript.SoundEffectVolume);
						break;
				}

				// The labels are refreshed after the credit so they show the new total.
				BingoClientScript.UIInterfaceScript.UpdateWallets();
				Destroy(gameObject);
			}
		}
	}
}
