/*
 * Button handlers for the game screen. Some log the first two players' discards or the local turn
 * flag; the rest open pop-ups for discard lists, results and Yaku_List. Each pop-up loads a prefab
 * by name from Resources and places it under Canvas at z −1, and all but PopResult first play SE's
 * clip.
 */
using UnityEngine;
using Photon.Realtime;
using ExitGames.Client.Photon;
using Photon.Pun;

public class Place : MonoBehaviourPunCallbacks
{
    //音
    [SerializeField]
    AudioSource SE;

    public void OnClick()
    {
        int[] p_sutehuda1 = (int[])PhotonNetwork.PlayerList[0].CustomProperties["p_sutehuda"];
        // Reads PlayerList[1] without a check, so the room must hold at least two players.
        int[] p_sutehuda2 = (int[])PhotonNetwork.PlayerList[1].CustomProperties["p_sutehuda"];
        Debug.LogError("player1");
        for (int i = 0; i < p_sutehuda1.Length; i++)
        {
            Debug.LogError(p_sutehuda1[i]);
        }
        Debug.LogError("player2");
        for (int i = 0; i < p_sutehuda2.Length; i++)
        {
            Debug.LogError(p_sutehuda2[i]);
        }
    }

    public void OnClickTest()
    {
        // The cast throws if "turn" was never set on the local player.
        bool turn = (bool)PhotonNetwork.LocalPlayer.CustomProperties["turn"];
        Debug.LogError(turn);
    }

    //各プレイヤーの捨牌を出現させるボタン
    public void PopSutehuda()
    {
        SE.PlayOneShot(SE.clip);
        GameObject parentmaster = GameObject.Find("Canvas");
        GameObject SuteObject = Resources.Load<GameObject>("sutehuda");
        Instantiate(SuteObject, new Vector3(0, 0, -1), Quaternion.identity, parentmaster.transform);
    }
    public void PopSutehudaL()
    {
        SE.PlayOneShot(SE.clip);
        GameObject parentmaster = GameObject.Find("Canvas");
        GameObject SuteObject = Resources.Load<GameObject>("sutehudaLlist");
        Instantiate(SuteObject, new Vector3(0, 0, -1), Quaternion.identity, parentmaster.transform);
    }
    public void PopSutehudaU()
    {
        SE.PlayOneShot(SE.clip);
        GameObject parentmaster = GameObject.Find("Canvas");
        GameObject SuteObject = Resources.Load<GameObject>("sutehudaUlist");
        Instantiate(SuteObject, new Vector3(0, 0, -1), Quaternion.identity, parentmaster.transform);
    }
    public void PopSutehudaR()
    {
        SE.PlayOneShot(SE.clip);
        GameObject parentmaster = GameObject.Find("Canvas");
        GameObject SuteObject = Resources.Load<GameObject>("sutehudaRlist");
        Instantiate(SuteObject, new Vector3(0, 0, -1), Quaternion.identity, parentmaster.transform);
    }

    //結果を表示する
    public void PopResult()
    {
        // Unlike GameManager.PopResult, this shows the panel only on this client and leaves hand
        // slots 8 and 9 in place.
        GameObject parentmaster = GameObject.Find("Canvas");
        GameObject Result = Resources.Load<GameObject>("Result0");
        Instantiate(Result, new Vector3(0, 0, -1), Quaternion.identity, parentmaster.transform);
    }

    //役一覧
    public void PopYaku()
    {
        SE.PlayOneShot(SE.clip);
        GameObject parentmaster = GameObject.Find("Canvas");
        GameObject YakuList = Resources.Load<GameObject>("Yaku_List");
        Instantiate(YakuList, new Vector3(0, 0, -1), Quaternion.identity, parentmaster.transform);
    }
}
