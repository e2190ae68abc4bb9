/*
 * Scores one player's hand of integer card codes by matching it against fixed multisets of codes,
 * adding each matched combination's points to a running total and a labelled line to a list. The
 * hand comes from that player's "tehuda" custom property, and the room's "run_player" property
 * decides a flat penalty. The result is written back as the player's "yaku_array" and
 * "total_score" properties. Every check uses the same test: group the pattern by value and require
 * the hand to hold at least that many copies of each value, so card order does not matter and
 * extra cards are ignored.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Photon.Pun;
using Photon.Realtime;
using System.Linq;
using ExitGames.Client.Photon;

public class Score : MonoBehaviourPunCallbacks
{
    /// <summary>
    /// Scores only the entry at index 0 of PhotonNetwork.PlayerList, whichever player that is on
    /// this client.
    /// </summary>
    public void OnClick()
    {
        // スコア関数を呼び出す
        ScoreCal(0);
    }

    /// <summary>
    /// PlayerNumber is an index into PhotonNetwork.PlayerList and must be in range. That player's
    /// "tehuda" property and the room's "run_player" property must already hold int arrays, because
    /// both are cast directly. The method returns nothing: its only output is the two properties it
    /// sets at the end.
    /// </summary>
    public static void ScoreCal(int PlayerNumber)
    {
        // 役ごとの得点
        const int KIND3 = 1000, KIND4 = 1500, KIND5 = 3000, KIND6 = 8000, KIND7 = 10000, KINDCOMP = 15000;
        const int JUN1 = 1000, JUN2 = 3000, JUNCOMP = 10000;
        const int NAKAYOSHI1 = 1000, NAKAYOSHI2 = 3000, NAKAYOSHICOMP = 10000, NAKAYOSHICOMP2 = 10000;
        const int OSE2 = 10000;
        const int TENNO3 = 3000, TENNO = 8000, LEGENDCOMP = 25000;
        const int ALLLEGEND = 10000;
        const int MYUMYUCOMP = 8000, MYUMYUTANECOMP = 3000;
        const int OHZA = 1000, OHZATANECOMP = 5000;
        // Unlike every other constant, this one is not added: it replaces the whole total at the
        // end.
        const int RUNPENALTY = -5000;

        // 得点を格納する変数
        int score_total = 0;

        // 役を列挙する文字列の配列;
        List<string> yaku_array = new List<string> { };

        // 自分の手札を判定する変数
        List<int> tehuda_list = ((int[])PhotonNetwork.PlayerList[PlayerNumber].CustomProperties["tehuda"]).ToList();

        // ペナルティ対象のプレイヤー番号の取得
        int[] run_player = (int[])PhotonNetwork.CurrentRoom.CustomProperties["run_player"];

        /*--役判定用リスト--*/
        // カントーの仲間たち判定用リスト
        List<int> COMPNAKAYOSHI = new List<int> { 11, 12, 13, 21, 22, 23, 31, 32, 33 };

        // 配列の数以下の要素のカードの数が配列の値と一致するかどうかを判定
        if (Enumerable.GroupBy(COMPNAKAYOSHI, x => x).All(g => tehuda_list.Count(x => x == g.Key) >= g.Count()))
        {
            // Holding one each of the nine codes 11 to 33 earns this single award and skips the
            // whole else block, so the same-kind, colour, line and nakayoshi awards cannot stack
            // with it. For example, nine distinct cards plus two more 11s still score only 10000
            // here.
            score_total += NAKAYOSHICOMP2;
            yaku_array.Add($"カントーの仲間たち +{NAKAYOSHICOMP2}");
        }
        else
        {

            // 数を一致させる(同じ種類のカードが3～8枚取れた場合)
            for (int i = 1; i <= 3; i++)
            {

                for (int j = 1; j <= 3; j++)
                {
                    // baseNum runs over 11, 12, 13, 21, and so on up to 33, the only codes the
                    // same-kind tiers check.
                    int baseNum = 10 * i + j;

                    // Each list is named by the tier it awards: eight copies earn KINDCOMP, seven
                    // KIND7, and so on down to three copies for KIND3. The else-if chain awards
                    // only the highest tier for each card.
                    List<int> chck_list_kindcomp = new List<int> { baseNum, baseNum, baseNum, baseNum, baseNum, baseNum, baseNum, baseNum };
                    List<int> chck_list_kind7 = new List<int> { baseNum, baseNum, baseNum, baseNum, baseNum, baseNum, baseNum};
                    List<int> chck_list_kind6 = new List<int> { baseNum, baseNum, baseNum, baseNum, baseNum, baseNum};
                    List<int> chck_list_kind5 = new List<int> { baseNum, baseNum, baseNum, baseNum, baseNum};
                    List<int> chck_list_kind4 = new List<int> { baseNum, baseNum, baseNum, baseNum};
                    List<int> chck_list_kind3 = new List<int> { baseNum, baseNum, baseNum};

                    // Because the lists shrink by one copy per step, testing from the longest down
                    // means a hand with five 22s fails the eight, seven and six tests and earns
                    // KIND5 (3000) once for 22, not KIND5 plus KIND4 plus KIND3.
                    if (Enumerable.GroupBy(chck_list_kindcomp, x => x).All(g => tehuda_list.Count(x => x == g.Key) >= g.Count()))
                    {
                        score_total += KINDCOMP;
                        yaku_array.Add($"同種コンプ +{KINDCOMP}");
                    }
                    else if (Enumerable.GroupBy(chck_list_kind7, x => x).All(g => tehuda_list.Count(x => x == g.Key) >= g.Count()))
                    {
                        score_total += KIND7;
                        yaku_array.Add($"同種7 +{KIND7}");
                    }
                    else if (Enumerable.GroupBy(chck_list_kind6, x => x).All(g => tehuda_list.Count(x => x == g.Key) >= g.Count()))
                    {
                        score_total += KIND6;
                        yaku_array.Add($"同種6 +{KIND6}");
                    }
                    else if (Enumerable.GroupBy(chck_list_kind5, x => x).All(g => tehuda_list.Count(x => x == g.Key) >= g.Count()))
                    {
                        score_total += KIND5;
                        yaku_array.Add($"同種5 +{KIND5}");
                    }
                    else if (Enumerable.GroupBy(chck_list_kind4, x => x).All(g => tehuda_list.Count(x => x == g.Key) >= g.Count()))
                    {
                        score_total += KIND4;
                        yaku_array.Add($"同種4 +{KIND4}");
                    }
                    else if (Enumerable.GroupBy(chck_list_kind3, x => x).All(g => tehuda_list.Count(x => x == g.Key) >= g.Count()))
                    {
                        score_total += KIND3;
                        yaku_array.Add($"同種3 +{KIND3}");
                    }
                }
            }

            // 色を一致させる(同じ色が9枚ヶ)
            for (int i = 1; i <= 3; i++)
            {

                // The colour is the tens digit of cards 11 to 33, so i = 2 counts 21, 22 and 23.
                List<int> chck_list = new List<int> { i, i, i, i, i, i, i, i, i };

                // x / 10 is integer division, so any code from 10*i to 10*i+9 counts toward colour
                // i, while codes 100 and above give 10 or more and never match. Nine or more such
                // cards earn OHZATANECOMP, on top of any same-kind awards for the same cards.
                if (Enumerable.GroupBy(chck_list, x => x).All(g => tehuda_list.Count(x => x / 10 == g.Key) >= g.Count()))
                {
                    score_total += OHZATANECOMP;
                    yaku_array.Add($"色統一 +{OHZATANECOMP}");
                }
            }

            // 進化ラインを作る ※同種コンプでも追加で得点が出る
            for (int i = 1; i <= 3; i++)
            {
                // a, b and c are the three codes sharing tens digit i, for example 21, 22 and 23
                // when i is 2.
                int a = 10 * i + 1, b = 10 * i + 2, c = 10 * i + 3;

                List<int> chck_list_line3 = new List<int> { a, a, a, b, b, b, c, c, c };
                List<int> chck_list_line2 = new List<int> { a, a, b, b, c, c};
                List<int> chck_list_line1 = new List<int> { a, b, c };

                // Tested from three copies of each code down to one, so only the highest line tier
                // is awarded per digit: a hand of 11, 11, 12, 12, 13, 13, 13 fails line3 because
                // it has only two 11s, and earns JUN2.
                if (Enumerable.GroupBy(chck_list_line3, x => x).All(g => tehuda_list.Count(x => x == g.Key) >= g.Count()))
                {
                    score_total += JUNCOMP;
                    yaku_array.Add($"進化ライン3 +{JUNCOMP}");
                }
                else if (Enumerable.GroupBy(chck_list_line2, x => x).All(g => tehuda_list.Count(x => x == g.Key) >= g.Count()))
                {
                    score_total += JUN2;
                    yaku_array.Add($"進化ライン2 +{JUN2}");
                }
                else if (Enumerable.GroupBy(chck_list_line1, x => x).All(g => tehuda_list.Count(x => x == g.Key) >= g.Count()))
                {
                    score_total += JUN1;
                    yaku_array.Add($"進化ライン +{JUN1}");
                }
            }

            // なかよしを作る ※同種コンプでも追加で得点が出る
            for (int i = 1; i <= 3; i++)
            {
                // Here the units digit is fixed and the tens digit varies, so i = 2 checks 12, 22
                // and 32; the tier is chosen the same way as for the lines above.
                int a = 10 + i, b = 20 + i, c = 30 + i;

                List<int> chck_list_nakayoshi3 = new List<int> { a, a, a, b, b, b, c, c, c };
                List<int> chck_list_nakayoshi2 = new List<int> { a, a, b, b, c, c };
                List<int> chck_list_nakayoshi1 = new List<int> { a, b, c };

                if (Enumerable.GroupBy(chck_list_nakayoshi3, x => x).All(g => tehuda_list.Count(x => x == g.Key) >= g.Count()))
                {
                    score_total += NAKAYOSHICOMP;
                    yaku_array.Add($"なかよし3 +{NAKAYOSHICOMP}");
                }
                else if (Enumerable.GroupBy(chck_list_nakayoshi2, x => x).All(g => tehuda_list.Count(x => x == g.Key) >= g.Count()))
                {
                    score_total += NAKAYOSHI2;
                    yaku_array.Add($"なかよし2 +{NAKAYOSHI2}");
                }
                else if (Enumerable.GroupBy(chck_list_nakayoshi1, x => x).All(g => tehuda_list.Count(x => x == g.Key) >= g.Count()))
                {
                    score_total += NAKAYOSHI1;
                    yaku_array.Add($"なかよし +{NAKAYOSHI1}");
                }
            }
        }

        // 準伝を同種で集める
        for (int i = 1; i <= 3; i++)
        {

            // baseNum is 110, 120 or 130; this loop runs outside the else block, so it is scored
            // even when the full nine-card award was taken.
            int baseNum = 100 + 10 * i;

            List<int> chck_list_ootenselegend = new List<int> { baseNum, baseNum, baseNum, baseNum };
            List<int> chck_list_ootenseunique = new List<int> { baseNum, baseNum, baseNum };

            // Four or more copies earn OSE2 (10000) and exactly three earn OHZATANECOMP (5000).
            // These stack with the sky checks below, which test the same codes: three each of 110,
            // 120 and 130 gives 3 × 5000 here plus LEGENDCOMP.
            if (Enumerable.GroupBy(chck_list_ootenselegend, x => x).All(g => tehuda_list.Count(x => x == g.Key) >= g.Count()))
            {
                score_total += OSE2;
                yaku_array.Add($"準伝・同種コンプ +{OSE2}");
            }
            else if (Enumerable.GroupBy(chck_list_ootenseunique, x => x).All(g => tehuda_list.Count(x => x == g.Key) >= g.Count()))
            {
                score_total += OHZATANECOMP;
                yaku_array.Add($"準伝・同種3 +{OHZATANECOMP}");
            }
        }

        // スカイレジェンド・三鳥を作る
        List<int> skylegend = new List<int> { 110, 110, 110, 120, 120, 120, 130, 130, 130};
        List<int> chck_list_torikomp = new List<int> { 110, 110, 120, 120, 130, 130 };
        List<int> chck_list_tori = new List<int> { 110, 120, 130 };

        // At most one of the three tiers applies, chosen by the smallest copy count among 110, 120
        // and 130: 3 gives 25000, 2 gives 8000, 1 gives 3000.
        if (Enumerable.GroupBy(skylegend, x => x).All(g => tehuda_list.Count(x => x == g.Key) >= g.Count()))
        {
            score_total += LEGENDCOMP;
            yaku_array.Add($"スカイレジェンド +{LEGENDCOMP}");
        }
        else if (Enumerable.GroupBy(chck_list_torikomp, x => x).All(g => tehuda_list.Count(x => x == g.Key) >= g.Count()))
        {
            score_total += TENNO;
            yaku_array.Add($"三鳥2 +{TENNO}");
        }
        else if (Enumerable.GroupBy(chck_list_tori, x => x).All(g => tehuda_list.Count(x => x == g.Key) >= g.Count()))
        {
            score_total += TENNO3;
            yaku_array.Add($"三鳥 +{TENNO3}");
        }

        // オール伝説の試合を作る
        if (tehuda_list.All(num => num >= 100))
        {
            // All is true for an empty hand, so a player holding no cards also receives this
            // award.
            score_total += ALLLEGEND;
            yaku_array.Add($"オール伝説 +{ALLLEGEND}");
        }

        // pattern1 and pattern3 need two cards while pattern2 and pattern4 need one; all four
        // results are computed up front so the branch below can combine them.
        int[] pattern1 = new int[] { 200, 300 };
        int[] pattern2 = new int[] { 300 };
        int[] pattern3 = new int[] { 200, 200 };
        int[] pattern4 = new int[] { 200 };

        bool check1 = Enumerable.GroupBy(pattern1, x => x).All(g => tehuda_list.Count(x => x == g.Key) >= g.Count());
        bool check2 = Enumerable.GroupBy(pattern2, x => x).All(g => tehuda_list.Count(x => x == g.Key) >= g.Count());
        bool check3 = Enumerable.GroupBy(pattern3, x => x).All(g => tehuda_list.Count(x => x == g.Key) >= g.Count());
        bool check4 = Enumerable.GroupBy(pattern4, x => x).All(g => tehuda_list.Count(x => x == g.Key) >= g.Count());

        // Only one branch runs, except that a hand with both 200 and 300 also gets OHZA when it
        // holds a second 200. So 200, 200, 300 scores 8000 + 1000; 300 alone scores 3000; 200, 200
        // without 300 scores 5000; a single 200 scores 1000.
        if (check1)
        {
            score_total += MYUMYUCOMP;
            yaku_array.Add($"ミュウミュウ +{MYUMYUCOMP}");

            if (check3)
            {
                score_total += OHZA;
                yaku_array.Add($"伝説 +{OHZA}");
            }
        }
        else if (check2)
        {
            score_total += MYUMYUTANECOMP;
            yaku_array.Add($"幻 +{MYUMYUTANECOMP}");
        }
        else if (check3)
        {
            score_total += OHZATANECOMP;
            yaku_array.Add($"伝説2 +{OHZATANECOMP}");
        }
        else if (check4)
        {
            score_total += OHZA;
            yaku_array.Add($"伝説 +{OHZA}");
        }

        // run_playerに含まれるプレイヤーの得点をペナルティに設定
        for (int i = 0; i < run_player.Length; i++)
        {
            // A match overwrites the total with -5000 rather than adding to it, while yaku_array
            // keeps the awards found above, so the listed points need not sum to the stored total.
            if (PlayerNumber == run_player[i])
            {
                score_total = RUNPENALTY;
            }
        }

        ExitGames.Client.Photon.Hashtable myCustomProperties = new ExitGames.Client.Photon.Hashtable();

        // The labels are stored in the order the checks ran, one per award.
        myCustomProperties["yaku_array"] = yaku_array.ToArray();
        myCustomProperties["total_score"] = score_total;
        // The properties are set on the scored player's entry, not necessarily the local player,
        // and reach other clients through Photon's property synchronisation.
        PhotonNetwork.PlayerList[PlayerNumber].SetCustomProperties(myCustomProperties);
    }
}
