/*
 * Shows Window while the local player holds the turn and hides it otherwise; a "turn" change on
 * any player triggers the check, but only the local player's value decides.
 */
using UnityEngine;
using Photon.Pun;
using Photon.Realtime;
using ExitGames.Client.Photon;

public class MyWindow : MonoBehaviourPunCallbacks
{
    [SerializeField]
    public GameObject Window;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    public override void OnPlayerPropertiesUpdate(Player targetPlayer, Hashtable changedProps)
    {
        //プレイヤーのターンが変わった時に発生する
        if (changedProps.ContainsKey("turn"))
        {
            bool turn = (bool)PhotonNetwork.LocalPlayer.CustomProperties["turn"];
            if (turn == true)
            {
                Window.SetActive(true);
            }
            else
            {
                Window.SetActive(false);
            }
        }
    }
}
