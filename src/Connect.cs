/*
 * Joins the waiting room. Start fills defaults for the name, room ID and avatar statics, publishes
 * the avatar names and nickname, and connects; once on the master server it joins or creates the
 * room named by the room ID with at most four players. After joining, the player count at that
 * moment picks one of four seats, where the local avatar and name are spawned over the network,
 * and the seat number becomes the PlayerID property. When someone leaves, players seated after
 * them move down one seat and respawn.
 */
using Photon.Pun;
using Photon.Realtime;
using UnityEngine;
using ExitGames.Client.Photon;
using System;
using System.Threading;
using UnityEngine.SceneManagement;

public class Connect : MonoBehaviourPunCallbacks
{
    public AudioClip sound;
    private AudioSource SE;
    public static GameObject obj_avatar;
    public static GameObject obj_name;
    // 次に入るプレイヤーのIDの目安
    public static int player_num;
    public static bool waiting_mode;

    void Start()
    {
        //プレイヤー名無しの場合、”player”
        if (GetName.player_name == null)
        {
            GetName.player_name = "player";
        }
        //部屋ID無しの場合、”0”
        if (GetRoomID.room_id == null)
        {
            GetRoomID.room_id = "0";
        }
        //アバター名無しの場合、”Avatar１”
        if (AvatarInit.AvatarName == null)
        {
                AvatarInit.AvatarName = "Avatar1";
        }

        //アバター名（ミニ）無しの場合、”Avatar１Mini”
        if (AvatarInit.AvatarNameMini == null)
        {
                AvatarInit.AvatarNameMini = "Avatar1Mini";
        }
        Hashtable playerProperties = new Hashtable();
        playerProperties["AvatarName"] = AvatarInit.AvatarName;
        playerProperties["AvatarNameMini"] = AvatarInit.AvatarNameMini;
        PhotonNetwork.LocalPlayer.SetCustomProperties(playerProperties);
        PhotonNetwork.NickName = GetName.player_name; // プレイヤー名の設定

        SE = GetComponent<AudioSource>();

        PhotonNetwork.ConnectUsingSettings(); // 接続開始
    }

    // ---------- 部屋(Room)の作成開始 ----------

    // マスターサーバーへの接続成功時に呼ばれる
    public override void OnConnectedToMaster()
    {
        //部屋を選択したとき
        RoomOptions roomOptions = new RoomOptions();
        roomOptions.MaxPlayers = 4;
        PhotonNetwork.JoinOrCreateRoom(GetRoomID.room_id, roomOptions, TypedLobby.Default); // 入った時（なかった時は作って）に入る
    }
    //部屋参加失敗時
    public override void OnJoinRoomFailed(short returnCode, string message)
    {
        // 最大接続数などのサーバ側確認時間待ち
        Thread.Sleep(TimeSpan.FromSeconds(0.3f));
        PhotonNetwork.Disconnect();
        //他の人が満席のため戻る
        SceneManager.LoadScene("Title");
    }

    // 検索の結果ルームに入室成功(全員)
    public override void OnJoinedRoom()
    {
        SE.PlayOneShot(sound);

        // PlayerCount includes the local player, so the first to join gets 1 and the third sees 3
        // and takes the seat at x 1.9.
        player_num = PhotonNetwork.CurrentRoom.PlayerCount;
        int ID = 0;
        //アバター配置場所とプレイヤーIDの決定
        if (player_num == 1)
        {
            SetPlayerObject(-5.5f, 0.14f, -3);
            ID = 1;
        }
        else if (player_num == 2)
        {
            SetPlayerObject(-1.9f,  0.14f, -3);
            ID = 2;
        }
        else if (player_num == 3)
        {
            SetPlayerObject(1.9f,  0.14f, -3);
            ID = 3;
        }
        else if (player_num == 4)
        {
            SetPlayerObject(5.5f, 0.14f, -3);
            ID = 4;
        }
        // 初期値
        Hashtable playerProperties = new Hashtable();
        playerProperties["PlayerID"] = ID;
        playerProperties["turn"] = false;
        playerProperties["score"] = 1000;
        PhotonNetwork.LocalPlayer.SetCustomProperties(playerProperties);
        //順番を決めるルームのプロパティに変更
        playerProperties["zyun"] = 1;
        // The same table is sent, so the room also receives PlayerID, turn and score alongside
        // zyun.
        PhotonNetwork.CurrentRoom.SetCustomProperties(playerProperties);
    }
    public override void OnPlayerLeftRoom(Player otherPlayer)
    {
        //アバター削除
        PhotonNetwork.Destroy(obj_avatar);
        PhotonNetwork.Destroy(obj_name);
        //人がいなくなった場合IDの調整
        int otherID = (int)otherPlayer.CustomProperties["PlayerID"];
        // Shifts seats down, e.g. with IDs 1 to 4 and ID 2 leaving, the player at 3 moves to 2 and
        // respawns at x -1.9; the player at 1 keeps its seat but still respawns.
        if(player_num > otherID)
        {
            player_num--;
        }
        int ID = 0;
        if (player_num == 1)
        {
            
            SetPlayerObject(-5.5f, 0.14f, -3);
            ID = 1;
        }
        else if (player_num == 2)
        {
            SetPlayerObject(-1.9f, 0.14f, -3);
            ID = 2;
        }
        else if (player_num == 3)
        {
            SetPlayerObject(1.9f, 0.14f, -3);
            ID = 3;
        }
        else if (player_num == 4)
        {
            SetPlayerObject(5.5f, 0.14f, -3);
            ID = 4;
        }
        Hashtable playerProperties = new Hashtable();
        playerProperties["PlayerID"] = ID;
        PhotonNetwork.LocalPlayer.SetCustomProperties(playerProperties);
    }

    /// <summary>
    /// PhotonNetwork.Instantiate loads the named prefab from Resources and spawns it on every
    /// client in the room, owned by the local player; the avatar prefab is the player's AvatarName
    /// property.
    /// </summary>
    public void SetPlayerObject(float x, float y, float ny)
    {
        Vector3 object_pos = new Vector3(x, y, 1);
        //名前は下の方に表示
        Vector3 name_pos = new Vector3(x, ny, 1);
        string AvatarName = (string)PhotonNetwork.LocalPlayer.CustomProperties["AvatarName"];
        obj_avatar = PhotonNetwork.Instantiate(AvatarName, object_pos, Quaternion.identity);
        obj_name = PhotonNetwork.Instantiate("PlayerName", name_pos, Quaternion.identity);
    }
}
