/*
 * Drives the attack button: when the local player holds the turn and no attack is under way, it
 * marks the attack in player and room properties and switches every client to the attack music. It
 * then hands the turn to the next player in PlayerList and has every client replace the attack
 * button with the run button.
 */
using Photon.Pun;
using System.Collections;
using UnityEngine;
using ExitGames.Client.Photon;
using Hashtable = ExitGames.Client.Photon.Hashtable;
using Photon.Realtime;

public class Atack : MonoBehaviourPunCallbacks
{
    void Start()
    {
        PhotonView photonView = GetComponent<PhotonView>();
        // A fixed ViewID lets the RPCs sent below reach this view on every client.
        photonView.ViewID = 10;
    }

    // 攻撃ボタンがクリックされた際に呼び出される関数
    public void OnClick()
    {
        SEPlay SE = GameObject.Find("SoundEffect").GetComponent<SEPlay>();
        SE.sePlay("Atack");
        // Both casts throw if the key is missing, so turn and AtackMode must already be set as
        // bools.
        bool turn = (bool)PhotonNetwork.LocalPlayer.CustomProperties["turn"];
        bool atack_mode = (bool)PhotonNetwork.CurrentRoom.CustomProperties["AtackMode"];
        if (turn && !atack_mode)
        {
            Hashtable setRoomProperties = new Hashtable();
            //自分が攻撃を始めたかどうかのプロパティを”true”
            setRoomProperties["AtackPlayer"] = true;
            // The table is reused for the room call below, so the room also receives AtackPlayer
            // along with the keys added next.
            PhotonNetwork.LocalPlayer.SetCustomProperties(setRoomProperties);
            //攻撃状態のプロパティを”true”
            setRoomProperties["AtackMode"] = true;
            //一回目の攻撃処理をスルー
            setRoomProperties["first_getscore"] = true;
            setRoomProperties["zyun_flag"] = 1;
            PhotonNetwork.CurrentRoom.SetCustomProperties(setRoomProperties);
            photonView.RPC("ChangeBGM", RpcTarget.AllViaServer);
            //RPCの遅延回避のため攻撃後の処理をディレイ
            Invoke("ChangeTurn", 0.1f);
        }
        else
        {
            SE.sePlay("Error");
        }
    }

    public void ChangeTurn()
    {
        Hashtable setRoomProperties = new Hashtable();
        int count = PhotonNetwork.CurrentRoom.PlayerCount;
        for (int i = 0; i < count; i++)
        {
            if(PhotonNetwork.LocalPlayer == PhotonNetwork.PlayerList[i])
            {
                setRoomProperties["turn"] = false;
                PhotonNetwork.LocalPlayer.SetCustomProperties(setRoomProperties);

                // Wraps to the first player, e.g. with 3 players the one at index 2 passes the
                // turn to index 0.
                int j = i + 1;
                if (j == count) j = 0;
                
                setRoomProperties["turn"] = true;
                PhotonNetwork.PlayerList[j].SetCustomProperties(setRoomProperties);
                Debug.LogError($"j = {j}");
            }
        }
        Debug.LogError("turn change");
        photonView.RPC("DestroyAtack", RpcTarget.AllViaServer);
    }

    [PunRPC]
    public void DestroyAtack()
    {
        GameObject Canvas = GameObject.Find("Canvas");
        GameObject Run = Resources.Load<GameObject>("Run");
        GameManager.Run = Instantiate(Run, new Vector3(-7.3f, -4f, -2f), Quaternion.identity, Canvas.transform);
        Destroy(GameManager.Atack);
    }
    [PunRPC]
    public void ChangeBGM()
    {
        ConnectTable.BGM.SetActive(false);
        ConnectTable.AtackBGM.SetActive(true);
    }
}
