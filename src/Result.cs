/*
 * Fills one result-screen element for the player at PlayerList index PlayerNumber, with Select
 * choosing what it shows: avatar sprite, nickname, a hand tile sprite, or yaku and score text.
 * Start first clears the attack flags, then dispatches on Select. Next either steps to the next
 * player's result page and finally the Battle page, or, on the Select 100 object, closes the
 * battle, spawns the attack object and moves the round forward. Data arrives through Photon room
 * and player custom properties ("tehuda", "yaku_array", "total_score", "run_player", "zyun",
 * "zyun_flag") and static fields on Battle, GameManager and ConnectTable.
 */
using System.Collections;
using UnityEngine;
using Photon.Pun;
using UnityEngine.SceneManagement;
using ExitGames.Client.Photon;
using TMPro;
using Photon.Realtime;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public class Result : MonoBehaviourPunCallbacks
{
    [SerializeField]
    public int Select;

    [SerializeField]
    public int PlayerNumber;

    [SerializeField]
    public int PaiPos;

    [SerializeField]
    public int YakuPos;

    [SerializeField]
    public GameObject obj;

    public SpriteRenderer spriteRenderer;

    // Start is called before the first frame update
    void Start()
    {
        // The same table is reused, so the local player's properties get both AtackMode and
        // AtackPlayer set to false, while the room gets only AtackMode.
        Hashtable setPropertis = new Hashtable();
        setPropertis["AtackMode"] = false;
        PhotonNetwork.CurrentRoom.SetCustomProperties(setPropertis);
        setPropertis["AtackPlayer"] = false;
        PhotonNetwork.LocalPlayer.SetCustomProperties(setPropertis);
        if (Select == 1){
            SetAvatar();
        }
        else if (Select == 2){
            SetPlayerName();
        }
        else if (Select == 3){
            SetPai();
        }
        else if (Select == 4){
            SetScore();
        }
        else if (Select == 100){
            // The Select 100 object takes the fixed ViewID 11, the same number Run.Start assigns,
            // so the ChangeBGM RPC in Next is sent through view 11 on each client.
            var photonView = GetComponent<PhotonView>();
            photonView.ViewID = 11;
        }
    }

    public void SetAvatar(){
        spriteRenderer = GetComponent<SpriteRenderer>();
        // Avatar names map to sprite files A, B or C under Resources/Sprites.
        string avatarName = (string)PhotonNetwork.PlayerList[PlayerNumber].CustomProperties["AvatarName"];
        string evatarPath = "";
        if (avatarName == "Avatar1"){
            evatarPath = "A";
        }
        else if (avatarName == "Avatar2"){
            evatarPath = "B";       
        }
        else if (avatarName == "Avatar3"){
            evatarPath = "C";
        }
        Sprite avatar = Resources.Load<Sprite>($"Sprites/{evatarPath}");
        spriteRenderer.sprite = avatar;
    }

    public void SetPlayerName(){
        TextMeshPro nameText = GetComponent<TextMeshPro>();
        nameText.text = PhotonNetwork.PlayerList[PlayerNumber].NickName ?? "";
    }

    public void SetPai(){
        spriteRenderer = GetComponent<SpriteRenderer>();
        // The tile value itself is the sprite name, so a value of 23 at PaiPos loads Sprites/23.
        int[] tehuda = (int[])PhotonNetwork.PlayerList[PlayerNumber].CustomProperties["tehuda"];
        string pai = tehuda[PaiPos].ToString();
        Sprite spritePai = Resources.Load<Sprite>("Sprites/" + pai);
        spriteRenderer.sprite = spritePai;
    }

    public void SetScore(){
        Score.ScoreCal(PlayerNumber);
        // SetYaku runs half a second later and reads yaku_array and total_score from the player's
        // properties at that point.
        Invoke("SetYaku", 0.5f);
    }

    public void SetYaku(){
        string[] yakuArray = (string[])PhotonNetwork.PlayerList[PlayerNumber].CustomProperties["yaku_array"];
        int totalScore = (int)PhotonNetwork.PlayerList[PlayerNumber].CustomProperties["total_score"];
        int[] runPlayer = (int[])PhotonNetwork.CurrentRoom.CustomProperties["run_player"];
        var yakuText = GetComponent<TextMeshPro>();

        bool runFlag = false;

        // A player listed in run_player shows the run label only in slot 0; other slots keep their
        // text and the yaku lines are skipped.
        for (int i = 0; i < runPlayer.Length; i++){
            if (PlayerNumber == runPlayer[i]){
                if (YakuPos == 0){
                    yakuText.text = "にげる";
                }
                runFlag = true;
            }
        }

        if (!runFlag){
            // An empty yaku list puts the no-yaku label in slot 0; a position past the list's end
            // keeps its text, e.g. YakuPos 3 with two yaku.
            if (yakuArray.Length == 0 && YakuPos == 0){
                yakuText.text = "役なし";
            }
            if (YakuPos >= 0 && YakuPos < yakuArray.Length){
                yakuText.text = yakuArray[YakuPos] ?? "";
            }
        }

        // Slot 100 is the score line and is written whether or not the player ran.
        if (YakuPos == 100){
            yakuText.text = $"{totalScore}";
        }
    }

    public void Next(){
        int playerNum = PhotonNetwork.CurrentRoom.PlayerCount;
        int zyunFlag = (int)PhotonNetwork.CurrentRoom.CustomProperties["zyun_flag"];
        Hashtable setZyun = new Hashtable();

        if (Select != 100){
            // With three players, pages 0 and 1 load Result1 and Result2, and page 2 loads Battle;
            // the current page object is then destroyed.
            if (PlayerNumber < playerNum - 1){
                var canvas = GameObject.Find("Canvas");
                var page = Resources.Load<GameObject>($"Result{PlayerNumber + 1}");
                Instantiate(page, new Vector3(0f, 0f, -1f), Quaternion.identity, canvas.transform);
                Destroy(obj);
            }
            else{
                var canvas = GameObject.Find("Canvas");
                var page = Resources.Load<GameObject>("Battle");
                Instantiate(page, new Vector3(0f, 0f, -1f), Quaternion.identity, canvas.transform);
                Destroy(obj);
            }
        }
        else
        {
            Destroy(Battle.obj_avatar);
            Destroy(Battle.obj_frame);
            int zyun = (int)PhotonNetwork.CurrentRoom.CustomProperties["zyun"];
            var canvas = GameObject.Find("Canvas");
            var atack = Resources.Load<GameObject>("Atack");
            GameManager.Atack = Instantiate(atack, new Vector3(-7.3f, -4f, -1f), Quaternion.identity, canvas.transform);
            Destroy(GameManager.Run);

            photonView.RPC("ChangeBGM", RpcTarget.AllViaServer);

            // Any negative score forces zyun to 10, past the limit of 9, which routes every branch
            // below to the final ranking.
            for (int i = 0; i < playerNum; i++){
                int score = (int)PhotonNetwork.PlayerList[i].CustomProperties["score"];
                if (score < 0){
                    zyun = 10;
                }
            }

            // Only the first client to press Next (zyun_flag 1) moves the round counter, and only
            // the last one (zyun_flag equal to player count), which reads the moved counter, deals a
            // new wall.
            if (zyunFlag == 1){
                // When the moved counter passes 9, the first client shows the final ranking
                // itself.
                setZyun["zyun"] = zyun + 1;
                PhotonNetwork.CurrentRoom.SetCustomProperties(setZyun);
                if (zyun + 1 > 9){
                    var lastResult = Resources.Load<GameObject>("LastResult");
                    Instantiate(lastResult, new Vector3(0f, 0f, -1f), Quaternion.identity, canvas.transform);
                }
            }

            // With one player, zyunFlag is 1 and equals playerNum, so both this block and the one
            // above run on the same click.
            if (zyunFlag == playerNum){
                if (zyun <= 9){
                    GameManager.SetYamahuda();
                }
                else{
                    var lastResult = Resources.Load<GameObject>("LastResult");
                    Instantiate(lastResult, new Vector3(0f, 0f, -1f), Quaternion.identity, canvas.transform);
                }
            }
            

            // If this client was the first, setZyun still holds the new zyun, so it is sent again
            // alongside the incremented zyun_flag.
            setZyun["zyun_flag"] = zyunFlag + 1;
            PhotonNetwork.CurrentRoom.SetCustomProperties(setZyun);

            // The clients between the first and the last show the final ranking here.
            if (zyun > 9 && zyunFlag != 1 && zyunFlag != playerNum){
                var lastResult = Resources.Load<GameObject>("LastResult");
                Instantiate(lastResult, new Vector3(0f, 0f, -1f), Quaternion.identity, canvas.transform);
            }

            Destroy(obj);
        }
    }

    [PunRPC]
    public void ChangeBGM(){
        // Runs on every client through the server: normal music back on, attack music off.
        ConnectTable.BGM.SetActive(true);
        ConnectTable.AtackBGM.SetActive(false);
    }

}
