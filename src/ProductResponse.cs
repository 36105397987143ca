/*
 * Groups a catalogue reply into cards, wallets, prizes and rounds. Cards, wallets and rounds reuse
 * Product, while prizes use PrizeData.
 */
using System.Collections.Generic;
using LitJson;

public class ProductResponse 
{
	[JsonProperty(PropertyName = "cards")]
    public List<Product> Cards;

	[JsonProperty(PropertyName = "wallets")]
    public List<Product> Wallets;

	[JsonProperty(PropertyName = "prizes")]
    public List<PrizeData> Prizes;

	[JsonProperty(PropertyName = "rounds")]
    public List<Product> Rounds;
}
