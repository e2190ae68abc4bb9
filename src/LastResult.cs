/*
 * Builds the final ranking from each player's "score" property and fills one part of the result
 * screen, chosen by Select. It shows either avatars with frames for all ranks, or the name or
 * score of the player ranked at Pos. SetObject packs each score with its PlayerList index, sorts
 * descending, and passes each rank position with its player index to the chosen setter. Quit
 * leaves the room and returns to Home.
 */
using Photon.Pun;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Photon.Realtime;
using TMPro;
using System.Linq;
using UnityEngine.SceneManagement;

public class LastResult : MonoBehaviourPunCallbacks
{
    //リザルトを表示する内容が何か（1.プレイヤーアイコン２・名前３・持ってる得点）
    [SerializeField]
    public int Select;

    //4つ中どの位置に表示させるか
    [SerializeField]
    public int Pos;

    //各順位の場合に表示させる盤面
    [SerializeField]
    public GameObject No1;
    [SerializeField]
    public GameObject No2;
    [SerializeField]
    public GameObject No3;
    [SerializeField]
    public GameObject No4;

    //プレイヤーアイコンとフレーム
    public static GameObject obj_avatar;
    /// <summary>
    /// Static, so only the last avatar and frame created stay referenced.
    /// </summary>
    public static GameObject obj_frame;
    public Transform parentTransform;

    //得点比較用リスト
    public static List<int> scorelist = new List<int>();
    
    //順位比較用リスト
    public static List<int> rank = new List<int>();

    // Start is called before the first frame update
    void Start()
    {
        SetObject();
    }

    public void SetObject()
    {
        int playerCnt = PhotonNetwork.CurrentRoom.PlayerCount;
        scorelist.Clear();
        rank.Clear();

        for(int i =0; i < playerCnt; i++)
        {
            int addrank = (int)PhotonNetwork.PlayerList[i].CustomProperties["score"];
            // Score times ten plus PlayerList index keeps both in one sortable number; e.g. scores
            // 3 and 5 for players 0 and 1 give 30 and 51, so player 1 ranks first. Equal scores
            // rank the higher index first, and the index fits only while fewer than ten players
            // are counted.
            scorelist.Add(addrank * 10 + i);
        }
        var resultList = scorelist.OrderByDescending(x => x).ToList();

        for (int i = 0; i < playerCnt; i++)
        {
            // C# % keeps the dividend's sign, so adding 10 and taking % 10 again recovers the
            // index for negative scores: score −2 at index 1 gives −19, −19 % 10 = −9, and −9 + 10
            // = 1.
            rank.Add((resultList[i] % 10 + 10) % 10);
        }

        // j is the rank position, 0 for first place.
        int j = 0;
        //rankは（）の中はPlayerIDに当たるので、これを元にプレイヤーの画像を求める
        foreach (var rankid in rank)
        {
            // Every rank reaches the setter; the name and score setters filter by Pos, while
            // SetPlayerObject draws every rank, so one Select 1 component shows all avatars.
            if(Select == 1)
            {
                SetPlayerObject(j, rankid);
            }
            else if(Select == 2)
            {
                SetPlayerName(j, rankid);
            }
            else if(Select == 3)
            {
                SetHaveScore(j, rankid);
            }

            Debug.LogError(string.Format("rank[{0}] = {1}", j, rank[j]));
            j++;
        }
        
    }

    //プレイヤーアイコンの生成
    public void SetPlayerObject(int i,int playerid)
    {
        //アバター用の座標変数を用意
        Vector3 pos = new Vector3(0, 0, 1);

        //アバターフレーム用の座標を用意
        Vector3 Fpos = new Vector3(0, 0, 2);

        // For a rank position past 3, no branch below matches, so the avatar and frame keep the
        // default positions above and no board is activated.
        GameObject parentmaster = GameObject.Find("Canvas");

        //iが0の時がNo1,1の時がNo2... 
        if (i == 0)
        {
            // Rows step down by 2.2 from y 3.4; the avatar at z −2 sits in front of its frame at z
            // −1.
            pos = new Vector3(-1.2f, 3.4f, -2f);
            Fpos = new Vector3(-1.2f, 3.4f, -1f);
            No1.SetActive(true);
        }
        else if (i == 1)
        {
            pos = new Vector3(-1.2f, 1.2f, -2f);
            Fpos = new Vector3(-1.2f, 1.2f, -1f);
            No2.SetActive(true);
        }
        else if (i == 2)
        {
            pos = new Vector3(-1.2f, -1.2f, -2f);
            Fpos = new Vector3(-1.2f, -1.2f, -1f);
            No3.SetActive(true);
        }
        else if (i == 3)
        {
            pos = new Vector3(-1.2f, -3.4f, -2f);
            Fpos = new Vector3(-1.2f, -3.4f, -1f);
            No4.SetActive(true);
        }

        // "AvatarNameMini" names the avatar prefab loaded from Resources.
        string avatarName = (string)PhotonNetwork.PlayerList[playerid].CustomProperties["AvatarNameMini"];


        //設定したエリアにアバターを配置
        GameObject avatar = Resources.Load<GameObject>(avatarName);
        GameObject avatarFrame = Resources.Load<GameObject>("IconFrame");
        obj_avatar = Instantiate(avatar, pos, Quaternion.identity, parentTransform);
        //フレームやキャラクター画像がデカすぎるので外側で指定する
        obj_avatar.transform.localScale = new Vector3(1.5f, 1.5f, 1f);

        obj_frame = Instantiate(avatarFrame, Fpos, Quaternion.identity, parentTransform);
        obj_frame.transform.localScale = new Vector3(0.42f, 0.42f, 1f);
    }

    //プレイヤー名の表示
    public void SetPlayerName(int i, int playerid)
    {
        TextMeshPro PlayerName = GetComponent<TextMeshPro>();
        // Only the component whose Pos equals this rank position writes text; e.g. Pos 0 shows the
        // winner's name.
        if (i == Pos)
        {
            PlayerName.text = PhotonNetwork.PlayerList[playerid].NickName ?? "";
        }
    }

    //プレイヤーの得点を表示
    public void SetHaveScore(int i, int playerid)
    {
        TextMeshPro HaveScore = GetComponent<TextMeshPro>();
        // Same Pos filter as SetPlayerName, showing the score that set this rank.
        if (i == Pos)
        {
            //参加者のスコアを取得
            int score = (int)PhotonNetwork.PlayerList[playerid].CustomProperties["score"];
            HaveScore.text = string.Format("{0}",score);
        }
    }

    public void Quit()
    {
        PhotonNetwork.Disconnect();
        SceneManager.LoadScene("Home");
    }
}
