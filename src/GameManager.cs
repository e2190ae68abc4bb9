/*
 * Runs the shared deck and the turn flow of a networked tile game through Photon custom
 * properties. SetYamahuda shuffles a copy of the full deck into the room property "yamahuda". The
 * client that shuffled sees that room update, deals eight tiles into each player's "tehuda", and
 * one second later gives "turn" to a player chosen from the room property "zyun". Each client
 * redraws its own hand as prefabs when its "tehuda" changes. When its "turn" becomes true, it
 * draws one or two tiles, or broadcasts the result panel if its "AtackPlayer" flag is set. Shown
 * tiles live in the static objHands array, which Pai.OnClick also edits.
 */
using Photon.Pun;
using Photon.Realtime;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using ExitGames.Client.Photon;

public class GameManager : MonoBehaviourPunCallbacks
{
    //山牌
    public static List<int> yamahuda = new List<int>();
    //確定の山牌
    public static List<int> fullyamahuda = new List<int>() {11,11,11,11,11,11,11,11,12,12,12,12,12,12,12,12,13,13,13,13,13,13,13,13,
     21,21,21,21,21,21,21,21,22,22,22,22,22,22,22,22,23,23,23,23,23,23,23,23,
     31,31,31,31,31,31,31,31,32,32,32,32,32,32,32,32,33,33,33,33,33,33,33,33,
     110,110,110,110,120,120,120,120,130,130,130,130,200,200,300,};


    /// <summary>
    /// Scratch list reused during dealing and cleared for each player, so only the array copy
    /// written to each player keeps that player's tiles.
    /// </summary>
    public static List<int> tehuda = new List<int>();
    /// <summary>
    /// Its array copy seeds the room's "sutehuda" in SetYamahuda and the local player's
    /// "p_sutehuda" in SetPSutehuda.
    /// </summary>
    public static List<int> sutehuda = new List<int>();
    public static List<int> p_sutehuda = new List<int>();
    /// <summary>
    /// Shown tile objects indexed by hand slot; only ten slots have a position in tehudapos, e.g.
    /// eight dealt tiles plus up to two drawn.
    /// </summary>
    public static GameObject[] objHands = new GameObject[10];

    public static GameObject Atack;
    public static GameObject Run;


    /// <summary>
    /// Screen positions for hand slots, rebuilt on every local hand redraw.
    /// </summary>
    private Vector3[] tehudapos;
    // Start is called before the first frame update
    void Start()
    {

    }

    //シャッフル用クリックイベント
    public void OnClick()
    {
        SetYamahuda();
    }

    //手牌確認用クリックイベント
    public void OnClick2()
    {
        MyHand();
    }




    //山牌を作る
    public static void SetYamahuda()
    {
        Hashtable hashtable = new Hashtable();
        yamahuda.Clear();
        // Copying keeps fullyamahuda intact, so every shuffle starts from the complete set.
        yamahuda.AddRange(fullyamahuda);
        //山牌の配列をシャッフルする
        for (int i = yamahuda.Count - 1; i > 0; i--)
        {
            // Fisher–Yates shuffle: Random.Range's integer upper bound is exclusive, so r falls in
            // 0..i and slot i swaps with any slot not yet fixed, itself included; e.g. at i = 1, r
            // is 0 or 1.
            int r = UnityEngine.Random.Range(0, i + 1);
            int tmp = yamahuda[i];
            yamahuda[i] = yamahuda[r];
            yamahuda[r] = tmp;
        }

        //山牌のフラグを立てる
        first_yamahuda_flag = true;


        //カスタムプロパティを設定する
        hashtable["yamahuda"] = yamahuda.ToArray();
        hashtable["sutehuda"] = sutehuda.ToArray();

        hashtable["AtackMode"] = false;
        hashtable["run_player"] = new int[0];
        // The flag set above is static and local, so only the client that shuffled passes the
        // check in OnRoomPropertiesUpdate and does the dealing.
        PhotonNetwork.CurrentRoom.SetCustomProperties(hashtable);
        Debug.LogError("SetYamahuda");
    }

    //捨て牌を設定する
    public static void SetPSutehuda()
    {
        Hashtable hashtable = new Hashtable();
        hashtable["p_sutehuda"] = sutehuda.ToArray();
        PhotonNetwork.LocalPlayer.SetCustomProperties(hashtable);
    }

    /// <summary>
    /// Cleared as soon as dealing starts, so the dealer's later room update, which again carries
    /// "yamahuda", does not deal a second time.
    /// </summary>
    public static bool first_yamahuda_flag = false;
    public override void OnRoomPropertiesUpdate(Hashtable changedProps)
    {
        int playerCnt = PhotonNetwork.CurrentRoom.PlayerCount;

        //ルーム人数分の手牌を用意
        if (changedProps.ContainsKey("yamahuda") && first_yamahuda_flag == true)
        {
            first_yamahuda_flag = false;
            // Deals from the deck stored in the room rather than the static list.
            List<int> tmp_yamahuda = ((int[])PhotonNetwork.CurrentRoom.CustomProperties["yamahuda"]).ToList();
            Hashtable hashtable = new Hashtable();

            // PlayerList[j] takes the next eight tiles from the front; e.g. with three players,
            // deck positions 0–7, 8–15 and 16–23 are dealt, and the rest remains.
            for (int j = 0; j < playerCnt; j++)
            {
                //手牌を作る
                tehuda.Clear();
                for (int i = 0; i < 8; i++)
                {
                    tehuda.Add(tmp_yamahuda[0]);
                    tmp_yamahuda.RemoveAt(0);
                }
                tehuda.Sort();

                //カスタムプロパティを設定する
                hashtable["tehuda"] = tehuda.ToArray();
                hashtable["AtackPlayer"] = false;
                PhotonNetwork.PlayerList[j].SetCustomProperties(hashtable);
            }
            // The deck is written back only after every hand has been taken from it.
            hashtable["yamahuda"] = tmp_yamahuda.ToArray();
            hashtable["AtackMode"] = false;
            PhotonNetwork.CurrentRoom.SetCustomProperties(hashtable);
            // Invoke finds turngive by name, so renaming that method silently stops the delayed
            // turn grant.
            Invoke("turngive", 1);
        }
    }

    //手牌を生成する
    public override void OnPlayerPropertiesUpdate(Player targetPlayer, Hashtable changedProps)
    {
        //手牌を表示する(自分の場合)
        if (changedProps.ContainsKey("tehuda"))
        {
            // Only the local player's hand is drawn; hand changes of other players are ignored
            // here.
            if (targetPlayer == PhotonNetwork.LocalPlayer)
            {
                GameObject parentmaster = GameObject.Find("Canvas");
                int[] my_tehuda = (int[])PhotonNetwork.LocalPlayer.CustomProperties["tehuda"];

                //もし、前の牌があったらDestroy
                for (int i = 0; i < my_tehuda.Length; i++)
                {
                    // Only slots below the new hand length are cleared; when a hand shrinks by
                    // one, Pai.OnClick destroys the freed slot itself.
                    Destroy(objHands[i]);
                }

                //位置を格納
                tehudapos = new Vector3[10];
                // Slots 0–7 are 1.2 apart; slots 8 and 9, where tiles drawn this turn land before
                // Pai re-sorts the hand, follow a wider gap of 1.6.
                tehudapos[0] = new Vector3(-4.9f, -3.4f, 0);
                tehudapos[1] = new Vector3(-3.7f, -3.4f, 0);
                tehudapos[2] = new Vector3(-2.5f, -3.4f, 0);
                tehudapos[3] = new Vector3(-1.3f, -3.4f, 0);
                tehudapos[4] = new Vector3(0f - 0.1f, -3.4f, 0);
                tehudapos[5] = new Vector3(1.1f, -3.4f, 0);
                tehudapos[6] = new Vector3(2.3f, -3.4f, 0);
                tehudapos[7] = new Vector3(3.5f, -3.4f, 0);
                tehudapos[8] = new Vector3(5.1f, -3.4f, 0);
                tehudapos[9] = new Vector3(6.3f, -3.4f, 0);

                // Each tile value names a prefab in Resources; a value with no prefab leaves
                // Facepai null and Instantiate fails.
                for (int i = 0; i < my_tehuda.Length; i++)
                {
                    GameObject Facepai = Resources.Load<GameObject>(System.Convert.ToString(my_tehuda[i]));
                    objHands[i] = Instantiate(Facepai, tehudapos[i], Quaternion.identity, parentmaster.transform);
                }
            }
        }
        // Each client handles only its own "turn" changes.
        if (changedProps.ContainsKey("turn") && targetPlayer == PhotonNetwork.LocalPlayer)
        {
            Hashtable hashtable = new Hashtable();
            bool turn = (bool)PhotonNetwork.LocalPlayer.CustomProperties["turn"];
            List<int> tmp_yamahuda = ((int[])PhotonNetwork.CurrentRoom.CustomProperties["yamahuda"]).ToList();
            List<int> tmp_tehuda = ((int[])PhotonNetwork.LocalPlayer.CustomProperties["tehuda"]).ToList();
            bool otherAtack = (bool)PhotonNetwork.LocalPlayer.CustomProperties["AtackPlayer"];
            bool atackFlag = (bool)PhotonNetwork.CurrentRoom.CustomProperties["AtackMode"];
            // A false turn, including the one written in the else branch below, does nothing here.
            if (turn == true)
            {
                // Draws take the deck's front tile, plus a second one when room "AtackMode" is
                // true; e.g. an eight-tile hand becomes nine, or ten.
                if (otherAtack == false)
                {
                    //ツモ牌を引く
                    tmp_tehuda.Add(tmp_yamahuda[0]);
                    tmp_yamahuda.RemoveAt(0);
                    //アタック状態なら
                    if (atackFlag == true)
                    {
                        //ツモ牌を引く
                        tmp_tehuda.Add(tmp_yamahuda[0]);
                        tmp_yamahuda.RemoveAt(0);
                    }
                    //カスタムプロパティを設定する
                    hashtable["tehuda"] = tmp_tehuda.ToArray();
                    // Writing "tehuda" re-enters this callback and redraws the hand with the drawn
                    // tiles.
                    PhotonNetwork.LocalPlayer.SetCustomProperties(hashtable);
                    hashtable["yamahuda"] = tmp_yamahuda.ToArray();
                    PhotonNetwork.CurrentRoom.SetCustomProperties(hashtable);
                    Debug.LogError("tumo");
                }
                else
                {
                    // AllViaServer runs PopResult on every client, this one included.
                    photonView.RPC("PopResult", RpcTarget.AllViaServer);
                    //カスタムプロパティを設定する
                    hashtable["turn"] = false;
                    // Clearing the turn also makes MyWindow hide its window.
                    PhotonNetwork.LocalPlayer.SetCustomProperties(hashtable);
                }

            }
        }

    }


    //手牌の内容を表示
    public void MyHand()
    {
        int[] my_tehuda = (int[])PhotonNetwork.LocalPlayer.CustomProperties["tehuda"];
        for (int i = 0; i < my_tehuda.Length; i++)
        {
            Debug.LogError(my_tehuda[i]);
        }
    }

    //ターン切り替え
    public void turngive()
    {
        // The cast throws if "zyun" was never set; e.g. zyun 1 picks PlayerList[0], and zyun 4
        // with three players picks (4 − 1) % 3 = 0.
        int zyun = (int)PhotonNetwork.CurrentRoom.CustomProperties["zyun"];
        int playerCnt = PhotonNetwork.CurrentRoom.PlayerCount;
        int i = (zyun - 1) % playerCnt;
        Hashtable hashtable = new Hashtable();
        hashtable["turn"] = true;
        PhotonNetwork.PlayerList[i].SetCustomProperties(hashtable);

    }

    //勝利時に出るオブジェクト
    [PunRPC]
    public void PopResult()
    {

        //プレイヤー描画の手牌は見せたくないのでここで削除
        Destroy(objHands[8]);
        // Slots 8 and 9 are the ones past an eight-tile hand.
        Destroy(objHands[9]);

        GameObject parentmaster = GameObject.Find("Canvas");
        GameObject Result = Resources.Load<GameObject>("Result0");
        Instantiate(Result, new Vector3(0, 0, -1), Quaternion.identity, parentmaster.transform);
    }
}
