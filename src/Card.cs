/*
 * A bingo card. Its id, numbers and prizes go through JSON; the power-up effects and the lines
 * already won stay local. Setting PowerUpId resets the multipliers, extra balls and Miner, then
 * sets the ones that id selects. GenerateCard builds a random 90-ball card with empty prizes and
 * no id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;

public class Card
{
    /// <summary>
    /// Shared by every GenerateCard call, so cards made in quick succession don't repeat one seed.
    /// </summary>
    private static readonly Random Rnd = new Random();

    private int? _powerUpId;

    [JsonProperty(PropertyName = "id")]
    public int? Id;

    [JsonProperty(PropertyName = "numbers")]
    public List<Number> Numbers;

    [JsonProperty(PropertyName = "prizes")]
    public List<Prize> Prizes;

    /// <summary>
    /// The fields marked not serializable stay out of the JSON. The first four are derived from
    /// PowerUpId; AutoMarker and NumberHint are set elsewhere.
    /// </summary>
    [JsonPropertyNotSerializable]
    public int XPMultiplier = 1;

    [JsonPropertyNotSerializable]
    public int LuckyMultiplier = 1;

    [JsonPropertyNotSerializable]
    public int ExtraBalls;

    [JsonPropertyNotSerializable]
    public bool Miner;

    [JsonPropertyNotSerializable]
    public bool AutoMarker;

    [JsonPropertyNotSerializable]
    public bool NumberHint;

    // Linhas (Y) já premiadas nesta cartela.
    [JsonPropertyNotSerializable]
    public List<int> LinesDone = new List<int>();

    [JsonPropertyNotSerializable]
    public int? PowerUpId
    {
        get { return _powerUpId; }
        set
        {
            // Every set starts from the defaults, so a new power-up drops the previous one's
            // effect. For example, 18 (DoubleWalletXp) gives XP and lucky x2, and 13 (Sorte5)
            // gives 2 extra balls. Null or an unmatched id leaves all defaults.
            XPMultiplier = 1;
            LuckyMultiplier = 1;
            ExtraBalls = 0;
            Miner = false;

            if (value == (int)PowerUpsEnum.DoubleXp)
                XPMultiplier = 2;
            if (value == (int)PowerUpsEnum.DoubleWalletXp)
            {
                XPMultiplier = 2;
                LuckyMultiplier = 2;
            }
            if (value == (int)PowerUpsEnum.QuadrupleLucky)
                LuckyMultiplier = 4;
            if (value == (int)PowerUpsEnum.Sorte10)
                ExtraBalls = 4;
            if (value == (int)PowerUpsEnum.Sorte5)
                ExtraBalls = 2;
            if (value == (int)PowerUpsEnum.Sorte3)
                ExtraBalls = 1;
            // Miner is chosen by a prize id constant rather than a PowerUpsEnum value.
            if (value == ConstantsId.PrizeIdMiner)
                Miner = true;
            _powerUpId = value;
        }
    }

    // Cartela de 90 bolas: 3 linhas (Y) x 9 colunas (X), 5 números por linha, toda coluna usada,
    // a coluna X com os números da sua dezena (1-9, 10-19, ..., 80-90), crescentes de cima para baixo.
    public static Card GenerateCard(Product product)
    {
        List<int>[] rows;
        // Each row takes 5 of the 9 columns at random. All three rows are redrawn until together
        // they cover all 9 columns, so no column is empty. For example, {1-5}, {1-5} and
        // {1,6,7,8,9} pass.
        do
        {
            rows = new List<int>[3];
            for (var y = 0; y < 3; y++)
                rows[y] = Enumerable.Range(1, 9).OrderBy(x => Rnd.Next()).Take(5).ToList();
        } while (rows.SelectMany(r => r).Distinct().Count() < 9);

        // Id stays null and Prizes empty; only the numbers are filled here.
        var card = new Card { Numbers = new List<Number>(), Prizes = new List<Prize>() };
        for (var x = 1; x <= 9; x++)
        {
            // The rows that use column x, in order from the top, so each column gets 1 to 3
            // numbers.
            var ys = Enumerable.Range(1, 3).Where(y => rows[y - 1].Contains(x)).ToList();
            // Column ranges: x=1 gives 1-9, x=5 gives 40-49, and x=9 gives 80-90 (11 numbers).
            var low = x == 1 ? 1 : (x - 1) * 10;
            var high = x == 9 ? 90 : (x - 1) * 10 + 9;
            // The numbers are distinct draws from the range, sorted so the top row gets the
            // smallest.
            var numbers = Enumerable.Range(low, high - low + 1).OrderBy(n => Rnd.Next()).Take(ys.Count).OrderBy(n => n).ToList();
            for (var i = 0; i < ys.Count; i++)
                card.Numbers.Add(new Number { DozenNumber = numbers[i], X = x, Y = ys[i] });
        }
        return card;
    }
}
