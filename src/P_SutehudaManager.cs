/*
 * Shows, as "×n" text, how many tiles equal to SutehudaNum are in one player's "p_sutehuda"
 * discards. That player sits PosNum places after the local player in PlayerList, wrapping round.
 * The count is set in Start and refreshed when a room update carries "p_sutehuda".
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using System.Linq;

public class P_SutehudaManager : Photon.Pun.MonoBehaviourPunCallbacks
{
    [SerializeField]
    public int SutehudaNum;

    [SerializeField]
    public int PosNum;
    // Start is called before the first frame update
    void Start()
    {
        int i = 0;
        int playerCnt = Photon.Pun.PhotonNetwork.CurrentRoom.PlayerCount;
        for (int j = 0; j < playerCnt; j++)
        {
            if (Photon.Pun.PhotonNetwork.LocalPlayer == Photon.Pun.PhotonNetwork.PlayerList[j])
            {
                i = j;
            }
        }
        // E.g. four players, local index 2, PosNum 3: 5 − 4 = 1; a single subtraction wraps
        // correctly only while PosNum is below the player count.
        int tmp_i = i + PosNum;
            
        if (tmp_i >= playerCnt)
        {
            tmp_i -= playerCnt;
        }
        TextMeshPro SutehudaCnt = GetComponent<TextMeshPro>();
        // That player must already have "p_sutehuda", or ToList fails on the missing array.
        List<int> tmp_t_sutehuda = ((int[])Photon.Pun.PhotonNetwork.PlayerList[tmp_i].CustomProperties["p_sutehuda"]).ToList();
        //該当する黒牌のカウント
        int t_sutehuda = tmp_t_sutehuda.Count(x => x == SutehudaNum);
        SutehudaCnt.text = string.Format("×{0}", t_sutehuda);
    }

    public override void OnRoomPropertiesUpdate(ExitGames.Client.Photon.Hashtable changedProps)
    {
        int i = 0;
        int playerCnt = Photon.Pun.PhotonNetwork.CurrentRoom.PlayerCount;
        for (int j = 0; j < playerCnt; j++)
        {
            if (Photon.Pun.PhotonNetwork.LocalPlayer == Photon.Pun.PhotonNetwork.PlayerList[j])
            {
                i = j;
            }
        }
        int tmp_i = i + PosNum;

        if (tmp_i >= playerCnt)
        {
            tmp_i -= playerCnt;
        }
        TextMeshPro SutehudaCnt = GetComponent<TextMeshPro>();
        // Pai.OnClick sends its room update in the Hashtable that already holds "p_sutehuda",
        // which is how a discard reaches this check.
        if (changedProps.ContainsKey("p_sutehuda"))
        {

            List<int> tmp_t_sutehuda = ((int[])Photon.Pun.PhotonNetwork.PlayerList[tmp_i].CustomProperties["p_sutehuda"]).ToList();
            //該当する黒牌のカウント
            int t_sutehuda = tmp_t_sutehuda.Count(x => x == SutehudaNum);
            SutehudaCnt.text = string.Format("×{0}", t_sutehuda);
        }
    }
}
