/*
 * Plays each stage of the game, from the title screen to the final ranking, by typing commands
 * into a Host through the Play helpers. Each test checks one or more of three things: the log that
 * Do returns, in lines such as "Alice: sound: Click"; the active objects that Show lists; and the
 * room and player properties read straight from the Photon server with Get. Set writes server
 * properties between commands to force a hand, a round or totals. Every test takes its own room
 * from Room(), directly or through Table, because the server and its rooms outlive each test.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;
using static Play;

/// <summary>One test a job, each played by typed commands through the example host.</summary>
public class Jobs
{
    /// <summary>
    /// Actor numbers follow this order: Alice enters first and is actor 1, Bob is actor 2.
    /// </summary>
    static readonly string[] Two = { "Alice", "Bob" };

    [Fact]
    public void TitleLeadsHomeWhereNameRoomAndAvatarAreChosen()
    {
        var host = new Host("Alice");
        Assert.Contains("Alice: sound: Click", host.Do("Alice click Button"));
        // Hovering sets Hover3; the following clicks check that it is cleared once a choice is
        // made.
        host.Do("Alice type Name Alice", "Alice type Room home", "Alice click Avatar3 OverMouse");
        var screen = host.Show("Alice");
        Assert.Contains("Name \"Alice\"", screen);
        Assert.Contains("Hover3", screen);
        // Choosing avatar 2 and then avatar 3 must leave only Chosen3 showing, so a new choice
        // clears the earlier one.
        Assert.Contains("Alice: sound: Choose", host.Do("Alice click Avatar3 LeftMouse", "Alice click Avatar2 ClickAvatar2", "Alice click Avatar3 ClickAvatar3"));
        screen = host.Show("Alice");
        Assert.DoesNotContain("Hover3", screen);
        Assert.DoesNotContain("Chosen2", screen);
        Assert.Contains("Chosen3", screen);
        host.Do("Alice click Enter");
        screen = host.Show("Alice");
        // The room code is shown after a fixed prefix, so "home" appears as 部屋番号:home.
        Assert.Contains("RoomID \"部屋番号:home\"", screen);
        Assert.Contains("Avatar3(Clone)", screen);
        Assert.Contains("PlayerName(Clone) \"Alice\"", screen);
    }

    [Fact]
    public void LobbyShowsThePlayersStartsFromTwoAndReseatsWhenOneLeaves()
    {
        string room = Room();
        var host = new Host(Two).Enter(room, "Alice");
        // With one player in the room, the Start button is off and clicking it leaves the lobby
        // unchanged.
        host.Do("Alice click Start ClickStart");
        var screen = host.Show("Alice");
        Assert.Contains("RoomPlayerNum \"参加者を待っています\"", screen);
        Assert.Contains("Start (button off)", screen);
        host.Enter(room, "Bob");
        foreach (var client in Two)
        {
            screen = host.Show(client);
            Assert.Contains("RoomPlayerNum \"2人で開始する\"", screen);
            Assert.Contains("Start (button)", screen);
            Assert.Contains("PlayerName(Clone) \"Alice\"", screen);
            Assert.Contains("PlayerName(Clone) \"Bob\"", screen);
        }
        // Bob sits in seat 2 while Alice is present; once she leaves, his PlayerID drops to 1.
        Assert.Equal(2, Get(room, 2, "PlayerID"));
        host.Do("Alice click Back");
        Assert.Contains("Enter", host.Show("Alice"));
        screen = host.Show("Bob");
        Assert.DoesNotContain("PlayerName(Clone) \"Alice\"", screen);
        Assert.Contains("Start (button off)", screen);
        Assert.Equal(1, Get(room, 2, "PlayerID"));
    }

    [Fact]
    public void StartTakesEveryoneToTheTableAndClosesTheRoom()
    {
        string room = Room();
        // Carol has a client but enters only after the game starts, to show that a started room
        // turns her back to the title.
        var host = new Host("Alice", "Bob", "Carol").Enter(room, Two);
        host.Do("Bob click Start ClickStart");
        Assert.All(Two, client => Assert.Contains("GameManager", host.Show(client)));
        host.Enter(room, "Carol");
        Assert.Contains("Button", host.Show("Carol"));
    }

    [Fact]
    public void TableSeatsEachPlayerDealsTheDeckAndPlaysMusic()
    {
        string room = Room();
        var host = new Host(Two).Enter(room, Two);
        string log = host.Do("Alice click Start ClickStart");
        // Each client picks exactly one of the tracks Battle1 to Battle4, so the regex must match
        // once per player.
        Assert.All(Two, client => Assert.Single(Regex.Matches(log, $"{client}: sound: Battle[1-4]")));
        Assert.DoesNotContain("IndexOutOfRange", log);
        var alice = host.Show("Alice");
        var bob = host.Show("Bob");
        Assert.Contains("NameD \"Alice\"", alice);
        // Each screen shows its own player in the D slot and the opponent in the R slot.
        Assert.Contains("NameR \"Bob\"", alice);
        Assert.Contains("NameD \"Bob\"", bob);
        Assert.Contains("NameR \"Alice\"", bob);
        Assert.Contains("Atack(Clone)", bob);
        var hands = new[] { (int[])Get(room, 1, "tehuda"), (int[])Get(room, 2, "tehuda") };
        Assert.Equal(8, hands[1].Length);
        // Bob is not on turn, so he holds 8 tiles, and the tiles on his screen match his tehuda
        // property.
        Assert.Equal(hands[1].OrderBy(t => t), host.Hand("Bob").OrderBy(t => t));
        var all = hands[0].Concat(hands[1]).Concat((int[])Get(room, "yamahuda"));
        // Both hands plus the remaining deck must together make up GameManager.fullyamahuda, so no
        // tile is lost or duplicated in the deal.
        Assert.Equal(GameManager.fullyamahuda.OrderBy(t => t), all.OrderBy(t => t));
    }

    [Fact]
    public void TurnDrawsATileShowsTheWindowAndMarksTheTurn()
    {
        var host = Table(out string room, Two);
        Assert.Equal(true, Get(room, 1, "turn"));
        // Alice starts, so she holds 9 tiles: the 8 dealt plus her draw.
        Assert.Equal(9, host.Hand("Alice").Count);
        var alice = host.Show("Alice");
        var bob = host.Show("Bob");
        Assert.Contains("Window", alice);
        Assert.DoesNotContain("Window", bob);
        Assert.Contains("tumoR(Clone)", bob);
        // The deck counter drops by one for each draw, from 70 after Alice's draw to 69 after
        // Bob's.
        Assert.Contains("YamahudaDisp \"残り山札:70\"", bob);
        host.Do($"Alice click {host.Hand("Alice")[0]}");
        Assert.Equal(9, host.Hand("Bob").Count);
        bob = host.Show("Bob");
        Assert.Contains("Window", bob);
        Assert.Contains("YamahudaDisp \"残り山札:69\"", bob);
    }

    [Fact]
    public void DiscardPassesTheTurnAndIsCountedPerTileAndPlayer()
    {
        var host = Table(out string room, Two);
        // Bob opens the opponent's discard view before Alice plays, so the later assertions check
        // that an open view updates.
        host.Do("Bob click sutehudaR PopSutehudaR");
        int tile = host.Hand("Alice")[0];
        Assert.Contains("Alice: sound: Pai", host.Do($"Alice click {tile}"));
        // The discard is stored twice: once in the room's sutehuda list and once in actor 1's
        // p_sutehuda.
        Assert.Equal(new[] { tile }, Get(room, "sutehuda"));
        Assert.Equal(new[] { tile }, Get(room, 1, "p_sutehuda"));
        Assert.Equal(8, host.Hand("Alice").Count);
        Assert.Equal(true, Get(room, 2, "turn"));
        var bob = host.Show("Bob");
        Assert.Contains("Owner \"Aliceの捨て札\"", bob);
        // Tiles are counted by value, so one discard of a tile reads ×1.
        Assert.Contains($"Count{tile} \"×1\"", bob);
        host.Do("Alice click Place PopSutehuda");
        Assert.Contains($"Count{tile} \"×1\"", host.Show("Alice"));
        Assert.Contains("Alice: sound: Shan", host.Do("Alice click Close"));
        Assert.DoesNotContain("sutehuda(Clone)", host.Show("Alice"));
    }

    [Fact]
    public void AttackChangesTheMusicAndTheNextPlayerDrawsTwo()
    {
        var host = Table(out string room, Two);
        string log = host.Do("Alice click Atack");
        Assert.Contains("Alice: sound: Atack", log);
        Assert.Contains("Bob: sound: AtackBGM", log);
        Assert.Equal(true, Get(room, "AtackMode"));
        // After an attack the next player draws two tiles instead of one: 8 + 2 = 10.
        Assert.Equal(10, host.Hand("Bob").Count);
        var bob = host.Show("Bob");
        Assert.Contains("Run(Clone)", bob);
        Assert.DoesNotContain("Atack(Clone)", bob);
    }

    [Fact]
    public void RunFleesWithThePenalty()
    {
        var host = Table(out string room, Two);
        Assert.Contains("Bob: sound: Run", host.Attack(room, Two, "Bob"));
        // run_player holds zero-based seat indexes, so 1 is Bob.
        Assert.Equal(new[] { 1 }, Get(room, "run_player"));
        host.Do("Alice click Next Next");
        var alice = host.Show("Alice");
        Assert.Contains("Name \"Bob\"", alice);
        // A player who fled shows the single hand にげる and a total of -5000.
        Assert.Contains("Yaku0 \"にげる\"", alice);
        Assert.Contains("Total \"-5000\"", alice);
    }

    [Theory]
    [InlineData(new[] { 11, 11, 11, 12, 12, 12, 13, 13, 13 }, 18000, "同種3 +1000", "同種3 +1000", "同種3 +1000", "色統一 +5000", "進化ライン3 +10000")]
    [InlineData(new[] { 11, 11, 12, 12, 21, 21, 22, 110, 120 }, 0, "役なし")]
    public void ShowdownShowsTheAttackersHandsAndTotal(int[] hand, int total, params string[] hands)
    {
        var host = Table(out string room, Two);
        host.Do("Alice click Atack");
        // Alice's hand is replaced after she attacks, so the showdown scores this forced hand. The
        // screen checks only the first 8 tiles, Pai0 to Pai7.
        Set(room, 1, "tehuda", hand);
        // Bob's discard brings the turn back to Alice, the attacker, which opens the showdown.
        host.Do($"Bob click {host.Hand("Bob")[0]}");
        var bob = host.Show("Bob");
        Assert.Contains("Avatar [Sprites/A]", bob);
        Assert.Contains("Name \"Alice\"", bob);
        for (int i = 0; i < 8; i++) Assert.Contains($"Pai{i} [Sprites/{hand[i]}]", bob);
        for (int i = 0; i < hands.Length; i++) Assert.Contains($"Yaku{i} \"{hands[i]}\"", bob);
        Assert.Contains($"Total \"{total}\"", bob);
    }

    [Theory]
    [InlineData(1, "Bob")]
    [InlineData(8, "Alice")]
    public void SettlementShowsEachChangeAndScoreThenTheNextRoundIsDealt(int round, string starter)
    {
        var host = Table(out string room, Two);
        host.Attack(room, Two);
        // Only the round number is forced. Round 1 goes on with Bob starting and round 8 with
        // Alice, and the starter holds 9 tiles.
        Set(room, "zyun", round);
        // Alice's total is 1000 and Bob's is 0. From a starting score of 1000 each, Alice changes
        // by -1000 to 0 and Bob by +1000 to 2000.
        string log = host.Settle(room, Two, 1000, 0);
        Assert.Contains("Bob: sound: Koto", log);
        Assert.DoesNotContain("IndexOutOfRange", log);
        var bob = host.Show("Bob");
        Assert.Contains("Change0 \"-1000\"", bob);
        Assert.Contains("Have0 \"0\"", bob);
        Assert.Contains("Change1 \"1000\"", bob);
        Assert.Contains("Have1 \"2000\"", bob);
        Assert.Contains("ScoreDisplay0 \"0\"", bob);
        host.Do("Alice click Next Next", "Bob click Next Next");
        foreach (var client in Two)
        {
            var screen = host.Show(client);
            Assert.Contains($"ZyunDisp \"第{round + 1}順\"", screen);
            Assert.Contains("Atack(Clone)", screen);
            Assert.DoesNotContain("LastResult(Clone)", screen);
            Assert.Contains("YamahudaDisp \"残り山札:70\"", screen);
            Assert.Equal(client == starter ? 9 : 8, host.Hand(client).Count);
        }
    }

    [Fact]
    public void FinalRankingFollowsAFallBelowZeroAndQuitsHome()
    {
        var host = Table(out string room, Two);
        host.Attack(room, Two, "Bob");
        // Bob fled, so his change is -5000: 1000 - 5000 = -4000, below zero. Alice gains 5000:
        // 1000 + 5000 = 6000.
        host.Settle(room, Two);
        var alice = host.Show("Alice");
        Assert.Contains("Change0 \"5000\"", alice);
        Assert.Contains("Change1 \"-5000\"", alice);
        host.Do("Alice click Next Next", "Bob click Next Next");
        foreach (var client in Two)
        {
            var screen = host.Show(client);
            // The results page is followed by exactly one LastResult rather than by a new deal.
            Assert.Single(screen, "LastResult(Clone)");
            Assert.Contains("RankName0 \"Alice\"", screen);
            Assert.Contains("RankScore0 \"6000\"", screen);
            Assert.Contains("RankName1 \"Bob\"", screen);
            Assert.Contains("RankScore1 \"-4000\"", screen);
        }
        host.Do("Bob click Quit Quit");
        Assert.Contains("Enter", host.Show("Bob"));
    }

    [Fact]
    public void DebugButtonsPrintAndDeal()
    {
        var host = Table(out string room, Two);
        // The debug buttons print through Debug.LogError, so their output appears in the log as
        // error lines.
        Assert.Contains("Alice: error: True", host.Do("Alice click Place OnClickTest"));
        string log = host.Do("Alice click GameManager OnClick2");
        Assert.All(host.Hand("Alice"), tile => Assert.Contains($"Alice: error: {tile}", log));
        Assert.Contains("Bob: error: player2", host.Do("Bob click Place OnClick"));
        host.Do("Bob click Score");
        Assert.NotNull(Get(room, 1, "total_score"));
        Assert.Contains("Bob: error: SetYamahuda", host.Do("Bob click GameManager"));
        // Redealing from the GameManager button resets the deck counter to 70.
        Assert.Contains("YamahudaDisp \"残り山札:70\"", host.Show("Alice"));
    }
}
