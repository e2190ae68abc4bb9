/*
 * Handles a click on a hand tile during the local player's turn. It plays a sound, removes one
 * tile of value PaiNum from the hand, records it in the player's and the room's discard lists, and
 * passes the turn. ChangeTurn clears the local turn and gives it to the next player in PlayerList
 * order.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Photon.Realtime;
using ExitGames.Client.Photon;
using Photon.Pun;

public class Pai : MonoBehaviour
{
    //捨てた牌の番号（シャンテン判定に使う）
    [SerializeField]
    public int PaiNum;

    //音
    [SerializeField]
    AudioSource SE;


    //捨てるボタンを押す
    public void OnClick()
    {
        //プレイヤーのターンを取得する
        bool turn = (bool)PhotonNetwork.LocalPlayer.CustomProperties["turn"];
        if (turn == true)
        {
            //SE再生
            SEPlay SE = GameObject.Find("SoundEffect").GetComponent<SEPlay>();
            SE.sePlay("Pai");


            List<int> s_tehuda = ((int[])PhotonNetwork.LocalPlayer.CustomProperties["tehuda"]).ToList();
            List<int> s_sutehuda = ((int[])PhotonNetwork.CurrentRoom.CustomProperties["sutehuda"]).ToList();
            List<int> s_p_sutehuda = ((int[])PhotonNetwork.LocalPlayer.CustomProperties["p_sutehuda"]).ToList();

            //手牌から捨てる牌を削除
            s_tehuda.Remove(PaiNum);
            Hashtable hashtable = new Hashtable();
            // Remove drops only the first matching tile, and sorting mixes drawn tiles back in.
            // The hand is now one shorter, so slot Count is the last shown one; GameManager's
            // redraw clears only slots below the new length, so that slot must be destroyed here.
            s_tehuda.Sort();

            //選択した牌の画像を削除
            Destroy(GameManager.objHands[s_tehuda.Count]);

            //この時点で手牌は削除した状態
            hashtable["tehuda"] = s_tehuda.ToArray();


            //自分の捨て牌を申請する
            s_p_sutehuda.Add(PaiNum);
            hashtable["p_sutehuda"] = s_p_sutehuda.ToArray();
            PhotonNetwork.LocalPlayer.SetCustomProperties(hashtable);



            //共有の捨て牌も申請する
            s_sutehuda.Add(PaiNum);
            hashtable["sutehuda"] = s_sutehuda.ToArray();
            // The room receives the same Hashtable, which still holds "tehuda" and "p_sutehuda"
            // beside "sutehuda".
            PhotonNetwork.CurrentRoom.SetCustomProperties(hashtable);

            //１回捨て牌をしたらターン変更
            ChangeTurn();
        }
    }

    


    //ターンを変更する
    public static void ChangeTurn()
    {
        Hashtable hashtable = new Hashtable();


        //Playerのターンを変える

        int playerCnt = PhotonNetwork.CurrentRoom.PlayerCount;

        // Only the iteration matching LocalPlayer acts.
        for (int i = 0; i < playerCnt; i++)
        {
            //例:Player3がターンを終了する時、次にターンを与えるのはPlayer4なので、tmp_i = i + 1で算出
            //その結果i=3,tem_i = 4となり、LocalPlayerのターン終了後、Player4にターンを与える
            if (PhotonNetwork.LocalPlayer == PhotonNetwork.PlayerList[i])
            {
                hashtable["turn"] = false;
                PhotonNetwork.LocalPlayer.SetCustomProperties(hashtable);

                int tmp_i = i + 1;
                // E.g. with three players and the local player at index 2, 3 equals the count, so
                // the turn wraps to index 0.
                if(tmp_i == playerCnt)
                {
                    tmp_i = 0;
                }
                hashtable["turn"] = true;
                PhotonNetwork.PlayerList[tmp_i].SetCustomProperties(hashtable);
                Debug.LogError(string.Format("j = {0}", tmp_i));
            }
        }
        Debug.LogError("turn change");
    }
}
