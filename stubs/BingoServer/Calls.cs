// Bingo server stand-in (a game's server is not rebuilt): its users, catalog and the answer to each call BingoClient
// makes, computed from the request and the state in memory, with the game's own message classes and LitJson names.
using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;

namespace BingoServer
{
    class User
    {
        public string FbId;
        public string Name;
        public int Level = 1;
        public List<Wallet> Wallets = new List<Wallet>();
        public List<InventoryItem> Inventory = new List<InventoryItem>();
        public DateTime LastDay;
        public int Streak;

        public Wallet Wallet(int walletId)
        {
            return Wallets.First(w => w.WalletId == walletId);
        }
    }

    public partial class Server
    {
        const int Platinum = 1, Gold = 2, Lucky = 3, Xp = 4;
        static readonly int[] PowerUpIds = { 9, 10, 11, 12, 13, 14, 18, 25 };
        static readonly int[] CardPrizeIds = { 5, 19, 20, 21, 23 };
        const string SessionCalls = " wallets inventory buy mark prize powerup buy_product send_gift buzz_greeting apple_deposit ";
        readonly Dictionary<string, User> _users = new Dictionary<string, User>();
        readonly Dictionary<int, PrizeData> _prizes = new Dictionary<int, PrizeData>();
        readonly HashSet<string> _appleOrders = new HashSet<string>();
        ProductResponse _products;
        int _seq;

        void BuildCatalog()
        {
            Action<int, int?, string, decimal> prize = (id, wallet, name, amount) =>
                _prizes[id] = new PrizeData { Id = id, WalletId = wallet, Name = name, DefaultAmount = amount, Targets = new List<int>() };
            prize(1, Gold, "Bingo", 50); prize(2, Gold, "Linha dupla", 20); prize(3, Gold, "Linha", 10);
            prize(4, Xp, "Número", 5); prize(5, Lucky, "Trevo", 1);
            prize(6, Xp, "Número x2", 5); prize(7, Xp, "Número x3", 5); prize(8, Xp, "Número x4", 5);
            prize(19, Gold, "1 Ouro", 1); prize(20, Gold, "2 Ouros", 2); prize(21, Gold, "3 Ouros", 3);
            prize(23, Platinum, "1 Platina", 1); prize(24, Gold, "Minerador", 5);
            prize(26, Xp, "XP do bingo", 50); prize(27, Xp, "XP da linha", 10); prize(28, Xp, "XP da linha dupla", 20);
            var powerUps = new[] { "XP em dobro", "Sorte x4", "Dica de número", "Sorte 3", "Sorte 5", "Sorte 10", "XP e sorte em dobro", "Marcador automático" };
            var gold = new decimal[] { 10, 10, 5, 5, 8, 15, 15, 20 };
            var rounds = new List<Product>();
            for (var i = 0; i < PowerUpIds.Length; i++)
            {
                prize(PowerUpIds[i], null, powerUps[i], 1);
                // A power-up product has the id of the power-up prize it gives.
                rounds.Add(new Product
                {
                    Id = PowerUpIds[i], Name = powerUps[i],
                    Prices = new List<ProductPrice> { new ProductPrice { WalletId = Gold, Price = gold[i] }, new ProductPrice { WalletId = Platinum, Price = gold[i] >= 15 ? 2 : 1 } }
                });
            }
            _products = new ProductResponse
            {
                Cards = new List<Product> { new Product { Id = 1, Name = "Cartela", Prices = new List<ProductPrice> { new ProductPrice { WalletId = Gold, Price = 2 } } } },
                Wallets = new List<Product>(),
                Prizes = _prizes.Values.ToList(),
                Rounds = rounds
            };
        }

        static T Read<T>(string json)
        {
            return JsonMapper.ToObject<T>(json);
        }

        void Dispatch(Conn c, string jid, string method, string param)
        {
            switch (method)
            {
                case "connect":
                    Connect(c, jid, Read<ConnectionRequest>(param));
                    return;
                case "server_status":
                    Answer(c, jid, new ServerStatusResponse { Status = _state });
                    return;
                case "products":
                    Answer(c, jid, _products);
                    return;
                case "ranking":
                    var top = Read<Ranking>(param).Top;
                    Answer(c, jid, RankingOf(_users.Values).Take(top > 0 ? top : 10).ToList());
                    return;
                case "ranking_friends":
                    var friends = Read<RankingFriends>(param).Friends ?? new List<string>();
                    Answer(c, jid, RankingOf(_users.Values).Where(r => friends.Contains(r.FbUserId)).ToList());
                    return;
            }
            if (!SessionCalls.Contains(" " + method + " "))
            {
                Fail(c, jid, -32601, "chamada desconhecida: " + method);
                return;
            }
            var sessionId = Read<Session>(param).SessionId;
            var session = Sessions().FirstOrDefault(s => s.SessionId == sessionId);
            if (session == null)
            {
                Fail(c, jid, 1, "sessão desconhecida");
                return;
            }
            var user = session.User;
            switch (method)
            {
                case "wallets":
                    Answer(c, jid, user.Wallets);
                    break;
                case "inventory":
                    Answer(c, jid, user.Inventory);
                    break;
                case "buy":
                    Answer(c, jid, Buy(session, Read<BuyRequest>(param)));
                    break;
                case "mark":
                    var mark = Read<MarkRequest>(param);
                    Answer(c, jid, new MarkResponse { Id = mark.NumberId, Response = Mark(session, mark.NumberId) });
                    break;
                case "prize":
                    Answer(c, jid, new PrizeResponse { PrizeStatus = Prize(session, Read<PrizeRequest>(param)) });
                    break;
                case "powerup":
                    var powerUp = Read<PowerUp>(param);
                    var item = user.Inventory.FirstOrDefault(i => i.Id == powerUp.InventoryId);
                    var spend = Math.Max(1, (int)powerUp.Amount);
                    var spent = item != null && item.Quantity >= spend;
                    if (spent)
                        item.Quantity -= spend;
                    Answer(c, jid, new PowerUpResponse { Status = spent ? "deal" : "none" });
                    break;
                case "buy_product":
                    Answer(c, jid, new BuyProductResponse { Status = BuyProduct(user, Read<BuyProduct>(param)) });
                    break;
                case "send_gift":
                    var gift = Read<SendGift>(param);
                    User friend;
                    if (gift.FbUserId == null || !_users.TryGetValue(gift.FbUserId, out friend))
                    {
                        Fail(c, jid, 2, "amigo não registrado");
                        break;
                    }
                    var gifted = _prizes.ContainsKey(gift.PrizeId ?? 0) ? _prizes[gift.PrizeId.Value] : _prizes[19];
                    Credit(friend, gifted, gift.Amount.HasValue ? gift.Amount.Value : gifted.DefaultAmount);
                    Answer(c, jid, gift);
                    break;
                case "buzz_greeting":
                    var buzz = Read<BuzzGreeting>(param);
                    User to;
                    _users.TryGetValue(buzz.FbUserId ?? string.Empty, out to);
                    var greeting = new Greeting { from = user.Name, FromFbUserId = user.FbId, to = to != null ? to.Name : null, ToFbUserId = buzz.FbUserId, GreetingId = buzz.GreetingId };
                    foreach (var s in Sessions().Where(s => s.User == to))
                        Call(s, "greeting", greeting);
                    Answer(c, jid, buzz);
                    break;
                case "apple_deposit":
                    var deposit = Read<AppleDeposit>(param);
                    var status = deposit.WalletId < 1 || deposit.WalletId > 4 || deposit.Amount <= 0 ? "invalid"
                        : !_appleOrders.Add(deposit.AppleOrderId ?? string.Empty) ? "duplicate" : "deposited";
                    if (status == "deposited")
                        Credit(user, new PrizeData { WalletId = deposit.WalletId }, deposit.Amount);
                    Answer(c, jid, new AppleDepositResponse { Status = status });
                    break;
            }
        }

        // An unknown user waits while the game is asked for its registration; a known one gets its session.
        void Connect(Conn c, string jid, ConnectionRequest request)
        {
            var fbId = request.FbUserId.ToString();
            User user;
            if (!_users.TryGetValue(fbId, out user))
            {
                Answer(c, jid, new ConnectionResponse { ServerResponse = "wait", Seconds = 5, ServerState = CurrentState() });
                c.PendingFbId = fbId;
                Log("#" + c.No + " -> registration");
                Call(c, "registration", null);
                return;
            }
            var first = c.User != user || c.SessionId == null;
            c.User = user;
            c.SessionId = first ? Guid.NewGuid().ToString("N") : c.SessionId;
            var response = new ConnectionResponse { ServerResponse = "ok", SessionId = c.SessionId, Level = LevelOf(user), ServerState = CurrentState() };
            var today = DateTime.Now.Date;
            if (user.LastDay != today)
            {
                user.Streak = user.LastDay == today.AddDays(-1) ? user.Streak + 1 : 1;
                user.LastDay = today;
                response.DailyCredit = new DailyCredit { Amount = 10 };
                user.Wallet(Gold).Amount += 10;
                response.FidelityBonus = new FidelityCredit { Amount = user.Streak >= 3 ? 5 : 0, ToGo = 3 - Math.Min(user.Streak, 3) };
                if (user.Streak >= 3)
                {
                    user.Wallet(Platinum).Amount += 5;
                    user.Streak = 0;
                }
            }
            response.Wallets = user.Wallets;
            Answer(c, jid, response);
            if (first)
            {
                Others(user, "user_on", new UserOn { FbUserId = user.FbId, Name = user.Name });
                SendUsersOnline();
            }
        }

        void Registered(Conn c, FacebookUserData data)
        {
            var user = new User { FbId = c.PendingFbId, Name = data.Name ?? data.FirstName ?? c.PendingFbId };
            c.PendingFbId = null;
            if (!_users.ContainsKey(user.FbId))
            {
                foreach (var w in new[] { Platinum, Gold, Lucky, Xp })
                    user.Wallets.Add(new Wallet { Id = ++_seq, WalletId = w, Name = new[] { "Platina", "Ouro", "Sorte", "XP" }[w - 1], Amount = w == Gold ? 100 : w == Platinum ? 10 : 0 });
                foreach (var p in PowerUpIds)
                    user.Inventory.Add(new InventoryItem { Id = ++_seq, PrizeId = p, Quantity = 1 });
                _users[user.FbId] = user;
            }
            Log("#" + c.No + " registered " + user.FbId + " " + user.Name + " -> registration_ok");
            Call(c, "registration_ok", null);
        }

        Level LevelOf(User user)
        {
            return new Level { Id = user.Level, Xp = 100 * user.Level, FbUserId = user.FbId, Name = user.Name };
        }

        IEnumerable<RankingItem> RankingOf(IEnumerable<User> users)
        {
            var position = 0;
            return users.OrderByDescending(u => u.Level).ThenByDescending(u => u.Wallet(Xp).Amount).ThenBy(u => u.Name).ToList()
                .Select(u => new RankingItem { FbUserId = u.FbId, Name = u.Name, Level = u.Level, Online = Online(u), Position = ++position }).ToList();
        }

        // Coins go to the prize's wallet (XP may level the user up); a power-up prize goes to the inventory.
        void Credit(User user, PrizeData prize, decimal amount)
        {
            if (!prize.WalletId.HasValue)
            {
                user.Inventory.First(i => i.PrizeId == prize.Id).Quantity += (int)amount;
                return;
            }
            user.Wallet(prize.WalletId.Value).Amount += amount;
            if (prize.WalletId != Xp || user.Wallet(Xp).Amount < 100 * user.Level)
                return;
            while (user.Wallet(Xp).Amount >= 100 * user.Level)
                user.Level++;
            foreach (var s in Sessions().Where(s => s.User == user))
                Call(s, "levelup", LevelOf(user));
            Others(user, "buzz_levelup", new BuzzLevelUp { FbUserId = user.FbId, Name = user.Name, Level = user.Level });
        }

        BuyResponse Buy(Conn session, BuyRequest request)
        {
            var price = _products.Cards[0].Prices.FirstOrDefault(p => p.WalletId == request.WalletId);
            var cards = request.Cards ?? new List<Card>();
            if (_state != "listening")
                return new BuyResponse { ServerResponse = "closed", RoundId = _roundId };
            if (price == null || cards.Count < 1 || cards.Count + session.Cards.Count > 4 || !cards.All(ValidCard))
                return new BuyResponse { ServerResponse = "invalid", RoundId = _roundId };
            var wallet = session.User.Wallet(request.WalletId);
            if (wallet.Amount < price.Price * cards.Count)
                return new BuyResponse { ServerResponse = "no_funds", RoundId = _roundId };
            wallet.Amount -= price.Price * cards.Count;
            foreach (var card in cards)
            {
                card.Id = ++_seq;
                foreach (var number in card.Numbers)
                    number.Id = ++_seq;
                card.Prizes = new List<Prize>();
                foreach (var number in card.Numbers.OrderBy(n => _random.Next()).Take(1 + _random.Next(2)))
                {
                    var data = _prizes[CardPrizeIds[_random.Next(CardPrizeIds.Length)]];
                    card.Prizes.Add(new Prize { Id = ++_seq, PrizeId = data.Id, WalletId = data.WalletId, DefaultAmount = data.DefaultAmount, Numbers = new List<int> { number.DozenNumber.Value } });
                }
                session.Cards.Add(card);
            }
            return new BuyResponse { ServerResponse = "deal", RoundId = _roundId, Steps = _steps.ToList(), Cards = cards, Seconds = CurrentState().Seconds };
        }

        static bool ValidCard(Card card)
        {
            return card != null && card.Numbers != null && card.Numbers.Count == 15
                && card.Numbers.All(n => n != null && n.DozenNumber >= 1 && n.DozenNumber <= 90)
                && card.Numbers.Select(n => n.DozenNumber).Distinct().Count() == 15;
        }

        string Mark(Conn session, int? numberId)
        {
            var number = session.Cards.SelectMany(card => card.Numbers).FirstOrDefault(n => n.Id == numberId);
            return number != null && _steps.Contains(number.DozenNumber.Value) && session.Marked.Add(number.Id.Value) ? "marked" : "refused";
        }

        // Pays a prize; bingo and lines (1-3) once a card, told to the others, and a bingo counts toward the round's end.
        string Prize(Conn session, PrizeRequest request)
        {
            PrizeData data;
            var amount = request.Amount ?? 0;
            if (!_prizes.TryGetValue(request.PrizeId ?? 0, out data) || request.Amount.HasValue && (amount <= 0 || amount > data.DefaultAmount * 16))
                return "refused";
            var isLine = data.Id <= 3;
            if (request.CardId.HasValue && session.Cards.All(card => card.Id != request.CardId)
                || isLine && (!request.CardId.HasValue || !session.Claimed.Add(request.CardId + ":" + data.Id)))
                return "refused";
            Credit(session.User, data, request.Amount ?? data.DefaultAmount);
            if (!isLine)
                return "reward";
            Others(session.User, "buzz_prize", new BuzzPrize { FbUserId = session.User.FbId, Name = session.User.Name, PrizeId = data.Id });
            if (data.Id == 1 && _state == "running")
            {
                _bingos++;
                ToSessions("bingos_to_go", new BingosToGo { ToGo = Math.Max(0, _options.BingosPerRound - _bingos) });
            }
            return "reward";
        }

        string BuyProduct(User user, BuyProduct request)
        {
            var product = _products.Rounds.FirstOrDefault(p => p.Id == request.ProductId);
            var price = product == null ? null : product.Prices.FirstOrDefault(p => p.WalletId == request.WalletId);
            if (price == null)
                return "unknown";
            var quantity = Math.Max(1, request.Quantity);
            if (user.Wallet(request.WalletId).Amount < price.Price * quantity)
                return "no_funds";
            user.Wallet(request.WalletId).Amount -= price.Price * quantity;
            Credit(user, _prizes[product.Id.Value], quantity);
            return "deal";
        }
    }
}
