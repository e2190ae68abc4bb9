/*
 * Sets up the card table. Start lays out every player's icon, frame and name label with the local
 * player in slot 0, and calls GameManager.SetPSutehuda on each client. On the master client it
 * also calls SetYamahuda and tells every client by RPC to show the attack button and the normal
 * music. The BGM and AtackBGM statics captured here are what Atack.ChangeBGM later toggles, and
 * SetAtack is the counterpart of Atack.DestroyAtack, swapping the run button for the attack
 * button.
 */
using Photon.Pun;
using Photon.Realtime;
using UnityEngine;
using TMPro;
using ExitGames.Client.Photon;
using UnityEngine.UI;

public class ConnectTable : MonoBehaviourPunCallbacks
{
    //生成されたアバター達
    public static GameObject obj_avatar;
    public static GameObject obj_frame;
    public static GameObject obj_hand;
    public static GameObject obj_p_sutehuda;

    public static GameObject BGM;
    public static GameObject AtackBGM;

    void Start()
    {
        //アバターの表示
        SetPlayerIcon();
        //マスターがテーブルを立てた時の処理
        GameManager.SetPSutehuda();
        if (PhotonNetwork.LocalPlayer.IsMasterClient)
        {
            //裏札の生成
            GameManager.SetYamahuda();
            // Sent once from the master, so each client runs SetAtack and ChangeBGM once.
            photonView.RPC("SetAtack", RpcTarget.AllViaServer);
            photonView.RPC("ChangeBGM", RpcTarget.AllViaServer);
        }
    }

    /// <summary>
    /// Finds the local player's index in PlayerList, then places one slot per player.
    /// </summary>
    public void SetPlayerIcon()
    {
        int count = PhotonNetwork.CurrentRoom.PlayerCount;
        int playernum = 0;
        //playerのidを格納する処理
        for (int i = 0; i < count; i++)
        {
            if (PhotonNetwork.LocalPlayer == PhotonNetwork.PlayerList[i])
            {
                playernum = i;
            }
        }
        // Starts at the local index and wraps, e.g. with 4 players and local index 2 the slots get
        // players 2, 3, 0, 1, so each client sees itself in slot 0.
        int playerid = playernum;
        for (int i = 0; i < count; i++)
        {
            SetPlayerObject(i, playerid);
            playerid++;
            if (playerid >= count) playerid = 0;
        }
    }

    /// <summary>
    /// アバターの生成処理
    /// </summary>
    public void SetPlayerObject(int i, int playerid)
    {
        Vector3 avatar = new Vector3(0, 0, 1);
        Vector3 frame = new Vector3(0, 0, 2);

        Vector3 tehuda = new Vector3(0,0,1);
        Vector3 sutehuda = new Vector3(0,0,1);

        // "0" marks slot 0, which gets no hand or discard objects; the other slots replace these
        // with prefab names and positions.
        string t = "0";
        string s = "0";

        GameObject Canvas = GameObject.Find("Canvas");
        //アバターの名前のオブジェクトの生成
        if (i == 0)
        {
            avatar = new Vector3(-5.5f, -1.5f, 1);
            frame = new Vector3(-5.5f, -1.5f, 2);

            GameObject name = new GameObject ("NameD");
            //表示場所
            name.transform.SetParent (Canvas.transform, false);
            // With SetParent(false) the label keeps its local values, and adding TextMeshPro gives
            // it the RectTransform that anchoredPosition places below.
            TextMeshPro text_mesh_pro = name.AddComponent<TextMeshPro>();
            //名前を取得
            text_mesh_pro.text = PhotonNetwork.PlayerList[playerid].NickName;
            text_mesh_pro.font = Resources.Load<TMP_FontAsset>("Assets/TextMesh Pro/MINI-NOTOSANSJP-BOLD SDF.asset");
            // All four labels share size and alignment; only the text and anchored position
            // differ.
            text_mesh_pro.fontSize = 180;
            text_mesh_pro.alignment = TextAlignmentOptions.Center;

            RectTransform rectTransform = name.GetComponent<RectTransform>();
            rectTransform.anchoredPosition = new Vector2(-400f, -167f);
            rectTransform.sizeDelta = new Vector2(300,50);
        }
        else if (i == 1)
        {
            avatar = new Vector3(8, 4, 1);
            frame = new Vector3(8, 4, 2);
            t = "tehudaR";
            tehuda = new Vector3(7.5f, 0, 1);
            s = "sutehudaR";
            sutehuda = new Vector3(5, 0, 1);

            GameObject name = new GameObject("NameR");
            name.transform.SetParent(Canvas.transform, false);
            TextMeshPro text_mesh_pro = name.AddComponent<TextMeshPro>();
            text_mesh_pro.text = PhotonNetwork.PlayerList[playerid].NickName;
            text_mesh_pro.font = Resources.Load<TMP_FontAsset>("Assets/TextMesh Pro/MINI-NOTOSANSJP-BOLD SDF.asset");
            text_mesh_pro.fontSize = 180;
            text_mesh_pro.alignment = TextAlignmentOptions.Center;

            RectTransform rectTransform = name.GetComponent<RectTransform>();
            rectTransform.anchoredPosition = new Vector2(580f, 230f);
            rectTransform.sizeDelta = new Vector2(300, 50);
        }
        else if (i == 2)
        {
            avatar = new Vector3(3.8f, 2.9f, 1);
            frame = new Vector3(3.8f, 2.9f, 2);
            t = "tehudaU";
            tehuda = new Vector3(0.7f, 4.2f, 1);
            s = "sutehudaU";
            sutehuda = new Vector3(0, 2.8f, 1);

            GameObject name = new GameObject("NameU");
            name.transform.SetParent(Canvas.transform, false);
            TextMeshPro text_mesh_pro = name.AddComponent<TextMeshPro>();
            text_mesh_pro.text = PhotonNetwork.PlayerList[playerid].NickName;
            text_mesh_pro.font = Resources.Load<TMP_FontAsset>("Assets/TextMesh Pro/MINI-NOTOSANSJP-BOLD SDF.asset");
            text_mesh_pro.fontSize = 180;
            text_mesh_pro.alignment = TextAlignmentOptions.Center;

            RectTransform rectTransform = name.GetComponent<RectTransform>();
            rectTransform.anchoredPosition = new Vector2(275f, 150f);
            rectTransform.sizeDelta = new Vector2(300, 50);
        }
        else if (i == 3)
        {
            avatar = new Vector3(-8f, 4, 1);
            frame = new Vector3(-8f, 4, 2);
            t = "tehudaL";
            tehuda = new Vector3(-7.2f, 1.5f, 1);
            s = "sutehudaL";
            sutehuda = new Vector3(-5, 0, 1);

            GameObject name = new GameObject("NameL");
            name.transform.SetParent (Canvas.transform, false);
                TextMeshPro text_mesh_pro = name.AddComponent<TextMeshPro>();
                text_mesh_pro.text = PhotonNetwork.PlayerList[playerid].NickName;
                text_mesh_pro.font = Resources.Load<TMP_FontAsset>("Assets/TextMesh Pro/MINI-NOTOSANSJP-BOLD SDF.asset");
                text_mesh_pro.fontSize = 180;
                text_mesh_pro.alignment = TextAlignmentOptions.Center;

                RectTransform rectTransform = name.GetComponent<RectTransform>();
                rectTransform.anchoredPosition = new Vector2(-580f, 230f);
                rectTransform.sizeDelta = new Vector2(300, 50);
        }

        //アバターとフレームの生成
        string AvatarName = (string)PhotonNetwork.PlayerList[playerid].CustomProperties["AvatarNameMini"];
        GameObject avatarobj = Resources.Load<GameObject>(AvatarName);
        GameObject frameobj = Resources.Load<GameObject>("IconFrame");


        GameObject tehudahandobj = Resources.Load<GameObject>(t);
        GameObject sutehudahandobj = Resources.Load<GameObject>(s);

        // Avatar and frame are spawned locally on each client without a parent; the statics keep
        // only the last slot's objects.
        obj_avatar = Instantiate(avatarobj, avatar, Quaternion.identity);
        obj_frame = Instantiate(frameobj, frame, Quaternion.identity);

        // Skips slot 0, whose t and s are still "0".
        if(t != "0"){
            obj_hand = Instantiate(tehudahandobj, tehuda, Quaternion.identity);
        }
        if(s != "0"){
            // The discard object is parented to the Canvas, unlike the hand object.
            obj_p_sutehuda = Instantiate(sutehudahandobj, sutehuda, Quaternion.identity,Canvas.transform);
        }

    }
    [PunRPC]
    public void SetAtack()
    {
        GameObject Canvas = GameObject.Find("Canvas");
        GameObject Atack = Resources.Load<GameObject>("Atack");
        // Stored in GameManager.Atack so Atack.DestroyAtack can remove it later; the run button is
        // destroyed in exchange.
        GameManager.Atack = Instantiate(Atack, new Vector3(-7.3f, -4, -1), Quaternion.identity,Canvas.transform);
        Destroy(GameManager.Run);
    }
    [PunRPC]
    public void ChangeBGM()
    {
        // GameObject.Find returns only active objects, so both are looked up here before AtackBGM
        // is turned off; the statics keep the references for Atack.ChangeBGM.
        BGM = GameObject.Find("BGM");
        AtackBGM = GameObject.Find("AtackBGM");
        BGM.SetActive(true);
        AtackBGM.SetActive(false);
    }
}
