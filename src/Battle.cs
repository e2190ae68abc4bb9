/*
 * Settles and shows the result of a round. Start on each instance runs GetScore, which acts only
 * while the room's first_getscore flag is set: it settles every player's score from total_score
 * and run_player, writes new scores to player properties and per-player changes to the room's
 * movescore, then clears the flag. Half a second later SetObject walks the screen slots starting
 * from the local player. Depending on Select, it places avatars and frames or fills this object's
 * text with the name, held score or score change of the slot given by Pos.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Photon.Pun;
using TMPro;
using System.Linq;
using ExitGames.Client.Photon;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public class Battle : MonoBehaviourPunCallbacks
{
    [SerializeField]
    public int Select;
    [SerializeField]
    public int Pos;
    public static GameObject obj_avatar;
    public static GameObject obj_frame;
    /// <summary>
    /// Indexed by PlayerList position; four entries match the room limit of four players set in
    /// Connect.
    /// </summary>
    public static int[] getscore = new int[4];
    /// <summary>
    /// Static, cleared at the start of each settlement, then filled in PlayerList order.
    /// </summary>
    public static List<int> movescore = new List<int>();
    public Transform parentTransform;
    void Start()
    {
        //スコア計算
        GetScore();
        // SetObject runs half a second after GetScore has sent its property updates.
        Invoke("SetObject", 0.5f);
    }
    public void SetObject()
    {
        int count = PhotonNetwork.CurrentRoom.PlayerCount;
        int playernum = 0;
        SEPlay SE = GameObject.Find("SoundEffect").GetComponent<SEPlay>();
        SE.sePlay("Koto");
        //playerのidを格納する処理
        for (int i = 0; i < count; i++)
        {
            if (PhotonNetwork.LocalPlayer == PhotonNetwork.PlayerList[i])
            {
                playernum = i;
            }
        }
        // Slot i shows the player at playerid, which starts at the local index and wraps, e.g.
        // with 3 players and local index 1 the slots show players 1, 2, 0.
        int playerid = playernum;
        for (int i = 0; i < count; i++)
        {
            //アバターと枠の表示
            if (Select == 1) SetPlayerObject(i, playerid);
            //プレイヤーの名前の表示
            else if (Select == 2) SetPlayerName(i, playerid);
            //持ちスコアの表示
            else if (Select == 3) SetHaveScore(i, playerid);
            //変動スコアの表示
            else if (Select == 4) SetMoveScore(i, playerid);
            playerid++;
            if (playerid >= count) playerid = 0;
        }
    }

    /// <summary>
    /// Places one avatar icon and frame for slot i at that slot's fixed position, slot 0 being the
    /// local player; the avatar prefab comes from the player's AvatarNameMini property.
    /// </summary>
    public void SetPlayerObject(int i, int playerid)
    {
        Vector3 avatar = new Vector3(0, 0, 1);
        Vector3 frame = new Vector3(0, 0, 2);
        //アバターの配置
        if (i == 0)
        {
            avatar = new Vector3(-1.2f, -3.4f, -2);
            frame = new Vector3(-1.2f, -3.4f, -1);
        }
        else if (i == 1)
        {
            avatar = new Vector3(4, -0.1f, -2);
            frame = new Vector3(4, -0.1f, -1);
        }
        else if (i == 2)
            {
                avatar = new Vector3(-1.2f, 3.2f, -2);
                frame = new Vector3(-1.2f, 3.2f, -1);
            }
                else if (i == 3)
                {
                    avatar = new Vector3(-6.5f, -0.1f, -2);
                    frame = new Vector3(-6.5f, -0.1f, -1);
                }
                //アバターとフレームの生成
                string AvatarName = (string)PhotonNetwork.PlayerList[playerid].CustomProperties["AvatarNameMini"];
                GameObject avatarobj = Resources.Load<GameObject>(AvatarName);
                GameObject frameobj = Resources.Load<GameObject>("IconFrame");
                // The statics are overwritten on each call and end up holding the last slot's
                // objects.
                obj_avatar = Instantiate(avatarobj, avatar, Quaternion.identity, parentTransform);
                obj_avatar.transform.localScale = new Vector3(1.5f, 1.5f, 1);
                obj_frame = Instantiate(frameobj, frame, Quaternion.identity, parentTransform);
                obj_frame.transform.localScale = new Vector3(0.42f,0.42f,1);
            }
    //バトル中の名前の表示
    public void SetPlayerName(int i, int playerid)
    {
        TextMeshPro text = GetComponent<TextMeshPro>();

        // Each text object carries its own Pos, so only the loop pass for that slot writes to it.
        if (i == Pos)
        {
            text.text = $"{PhotonNetwork.PlayerList[playerid].NickName}";
        }
    }
    //持ちスコアの表示
    public void SetHaveScore(int i, int playerid)
    {
        TextMeshPro text = GetComponent<TextMeshPro>();

        if (i == Pos)
        {
            int score = (int)PhotonNetwork.PlayerList[playerid].CustomProperties["score"];
            text.text = $"{score}";
        }
    }
    //変動スコアの表示
    public void SetMoveScore(int i, int playerid)
    {
        TextMeshPro text = GetComponent<TextMeshPro>();
        // movescore was filled in PlayerList order, so it is indexed by playerid, not by slot.
        int[] move = (int[])PhotonNetwork.CurrentRoom.CustomProperties["movescore"];
        if (i == Pos)
        {
            text.text = move[playerid].ToString();
        }
    }

    public static void GetScore()
    {
        int count = PhotonNetwork.CurrentRoom.PlayerCount;
        List<int> winnerID = new List<int>();
        int winScore = int.MinValue;
        // Every instance calls this from Start; only a run that reads the flag as true settles
        // scores, and it clears the flag at the end.
        bool first = (bool)PhotonNetwork.CurrentRoom.CustomProperties["first_getscore"];
        // Holds PlayerList indices of the players who folded.
        int[] runplayer = (int[])PhotonNetwork.CurrentRoom.CustomProperties["run_player"];
        //サーバー用変数
        Hashtable setPlayerProperties = new Hashtable();
        //降りたかどうかのフラグ
        bool flag = false;
        if (first)
        {
            movescore.Clear();
            //ゲットスコアの格納
            for (int i = 0; i < count; i++)
            {
                int gscore = (int)PhotonNetwork.PlayerList[i].CustomProperties["total_score"];
                getscore[i] = gscore;
            }
            //勝った人の追加
            for (int i = 0; i < count; i++)
            {
                // Collects every player who did not fold tied for the highest total_score; e.g.
                // totals 30,50,50 give winners {1,2}.
                if (runplayer.Contains(i)) continue;
                if (getscore[i] > winScore)
                {
                    winScore = getscore[i];
                    winnerID.Clear();
                    winnerID.Add(i);
                }
                else if (getscore[i] == winScore)
                {
                    winnerID.Add(i);
                }
            }
            for (int i = 0; i < count; i++)
            {
                flag = false;
                //降りた人
                for (int j = 0; j < runplayer.Length; j++)
                {
                    if (i == runplayer[j])
                    {
                        // A folded player loses 5000.
                        int score = (int)PhotonNetwork.PlayerList[i].CustomProperties["score"];
                        movescore.Add(-5000);
                        setPlayerProperties["score"] = score - 5000;
                        PhotonNetwork.PlayerList[i].SetCustomProperties(setPlayerProperties);
                        flag = true;
                    }
                }
                if (!flag)
                {
                    //勝った人
                    if (winnerID.Contains(i))
                    {
                        // If every player ties for the win, each gets a change of 0 and no score
                        // is written.
                        if (count != winnerID.Count)
                        {
                            int score = (int)PhotonNetwork.PlayerList[i].CustomProperties["score"];
                            // With just one player left who did not fold, the winner gains only
                            // 5000 per folder; otherwise the top total split among winners is
                            // added too, e.g. 4 players, one folded, a single winner on 60 gains
                            // 60/1 + 5000 = 5060.
                            if (count - 1 - runplayer.Length == 0)
                            {
                                movescore.Add(5000 * runplayer.Length);
                                setPlayerProperties["score"] = score + 5000 * runplayer.Length;
                            }
                            else
                            {
                                // Integer division drops the remainder, e.g. a total of 50 shared
                                // by 3 winners adds 16 each.
                                movescore.Add(getscore[i] / winnerID.Count + 5000 * runplayer.Length);
                                setPlayerProperties["score"] = score + getscore[i] / winnerID.Count + 5000 * runplayer.Length;
                            }
                            PhotonNetwork.PlayerList[i].SetCustomProperties(setPlayerProperties);
                        }
                        else
                        {
                            movescore.Add(0);
                        }
                    }
                    //負けた人
                    else
                    {
                        int score = (int)PhotonNetwork.PlayerList[i].CustomProperties["score"];
                        // The loss divides the top total among the losers who did not fold; e.g.
                        // top 60 with one winner of 4 and no fold gives -20 each.
                        movescore.Add(-1 * getscore[winnerID[0]] / (count - winnerID.Count - runplayer.Length));

                        setPlayerProperties["score"] = score - getscore[winnerID[0]] / (count - winnerID.Count - runplayer.Length);
                        PhotonNetwork.PlayerList[i].SetCustomProperties(setPlayerProperties);
                    }
                }
            }
            // The same table still holds the last score written, if any, so the room receives that
            // key too, along with the cleared flag and the changes.
            setPlayerProperties["first_getscore"] = false;
            setPlayerProperties["movescore"] = movescore.ToArray();
            PhotonNetwork.CurrentRoom.SetCustomProperties(setPlayerProperties);
        }
    }
}
