/*
 * Checks scoring, settlement, room size and out-of-turn actions through the same Host and Play
 * helpers as the job tests. The scoring rows replace actor 1's tehuda and have Bob press Score.
 * They then compare the stored yaku_array and total_score.
 */
using System.Linq;
using Xunit;
using static Play;

/// <summary>The rules and error paths that the jobs rest on, played through the example host.</summary>
public class Rules
{
    static readonly string[] Two = { "Alice", "Bob" };

    [Theory]
    [InlineData(new[] { 11, 11, 11, 11, 11, 11, 11, 11 }, false, 15000, "同種コンプ +15000")]
    [InlineData(new[] { 11, 11, 12, 12, 13, 13, 21, 22 }, false, 3000, "進化ライン2 +3000")]
    [InlineData(new[] { 12, 12, 22, 22, 32, 32, 21, 31 }, false, 3000, "なかよし2 +3000")]
    [InlineData(new[] { 11, 12, 13, 21, 22, 23, 31, 32, 33 }, false, 10000, "カントーの仲間たち +10000")]
    [InlineData(new[] { 110, 110, 110, 120, 120, 120, 130, 130 }, false, 28000, "準伝・同種3 +5000", "準伝・同種3 +5000", "三鳥2 +8000", "オール伝説 +10000")]
    [InlineData(new[] { 200, 300, 200, 11, 12, 21, 22, 33 }, false, 9000, "ミュウミュウ +8000", "伝説 +1000")]
    [InlineData(new[] { 11, 11, 11, 11, 11, 12, 12, 12, 12 }, false, 9500, "同種5 +3000", "同種4 +1500", "色統一 +5000")]
    [InlineData(new[] { 11, 11, 11, 11, 11, 11, 11, 11 }, true, -5000, "同種コンプ +15000")]
    public void ScoreFindsTheHandsOfAHand(int[] hand, bool fled, int total, params string[] hands)
    {
        var host = Table(out string room, Two);
        Set(room, 1, "tehuda", hand);
        if (fled) PhotonServer.Server.SetRoomProperties(room, new() { ["run_player"] = new[] { 0 } });
        host.Do("Alice show", "Bob click Score");
        Assert.Equal(hands, Get(room, 1, "yaku_array"));
        Assert.Equal(total, Get(room, 1, "total_score"));
    }

    [Theory]
    [InlineData(new[] { 0, 3000, 9000 }, new[] { -3000, 8000, -5000 }, "Alice", "Bob", "Carol")]
    [InlineData(new[] { 2000, 2000 }, new[] { 0, 0 }, "Alice", "Bob")]
    public void BattleShowsTheChangeThatIsStored(int[] totals, int[] changes, params string[] names)
    {
        var host = Table(out string room, names);
        // Carol flees in the three-player case. The two-player row has no Carol, so there nobody
        // flees.
        host.Attack(room, names, "Carol");
        host.Settle(room, names, totals);
        var alice = host.Show("Alice");
        for (int i = 0; i < names.Length; i++)
        {
            Assert.Contains($"Change{i} \"{changes[i]}\"", alice);
            // Every player starts from a score of 1000, so the stored score is 1000 plus the
            // change shown.
            Assert.Equal(1000 + changes[i], Get(room, i + 1, "score"));
        }
    }

    [Fact]
    public void AFifthPlayerGoesBackToTheTitle()
    {
        string[] names = { "A", "B", "C", "D", "E" };
        var host = new Host(names).Enter(Room(), names);
        Assert.Contains("Button", host.Show("E"));
        // The lobby stays at four players after the fifth is turned away.
        Assert.Contains("RoomPlayerNum \"4人で開始する\"", host.Show("A"));
    }

    [Fact]
    public void ActionsOutOfTurnPlayTheErrorSoundAndChangeNothing()
    {
        var host = Table(out string room, Two);
        string log = host.Do("Bob click Atack");
        Assert.Contains("Bob: sound: Error", log);
        Assert.Equal(false, Get(room, "AtackMode"));
        host.Do("Alice click Atack");
        Assert.Contains("Alice: sound: Error", host.Do("Alice click Run"));
        Assert.Empty((int[])Get(room, "run_player"));
        var hand = host.Hand("Alice");
        // Alice has attacked, so the turn has passed to Bob. Clicking her own tile now neither
        // plays Pai nor changes her hand.
        Assert.DoesNotContain("sound: Pai", host.Do($"Alice click {hand[0]}"));
        Assert.Equal(hand, host.Hand("Alice"));
        Assert.Empty((int[])Get(room, "sutehuda"));
    }
}
