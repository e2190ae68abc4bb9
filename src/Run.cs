/*
 * Handles the run button. On the local player's turn it appends that player's PlayerList index to
 * the room's run_player array, which Result.SetYaku reads to show the run label, then after 0.1 s
 * hands the turn to the next player in PlayerList order. Off turn it only plays the error sound.
 */
using ExitGames.Client.Photon;
using Photon.Pun;
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

public class Run : MonoBehaviourPunCallbacks
{

    // Start is called before the first frame update
    void Start()
    {
        var photonView = GetComponent<PhotonView>();
        photonView.ViewID = 11;
    }

    public void OnClick(){

        SEPlay script = GameObject.Find("SoundEffect").GetComponent<SEPlay>();
        script.sePlay("Run");

        int playerNum = PhotonNetwork.CurrentRoom.PlayerCount;
        bool turn = (bool)PhotonNetwork.LocalPlayer.CustomProperties["turn"];
        int[] runPlayer = (int[])PhotonNetwork.CurrentRoom.CustomProperties["run_player"];
        // The room array is copied to a list to append, and the whole array is written back as a
        // new value.
        List<int> addrunPlayer = runPlayer.ToList();

        if (turn){
            // The index is the local player's position in PlayerList, the same index Result uses
            // as PlayerNumber.
            for (int i = 0; i < playerNum; i++){
                if (PhotonNetwork.LocalPlayer == PhotonNetwork.PlayerList[i]){
                    addrunPlayer.Add(i);
                }
            }

            Hashtable addRunsetPropertis = new Hashtable();
            addRunsetPropertis["run_player"] = addrunPlayer.ToArray();
            PhotonNetwork.CurrentRoom.SetCustomProperties(addRunsetPropertis);

            Invoke("ChangeTurn", 0.1f);
        }
        else{
            script.sePlay("Error");
        }       
    }

    public void ChangeTurn(){
        Hashtable changeTurnProps = new Hashtable();
        int playerNum = PhotonNetwork.CurrentRoom.PlayerCount;
        for (int i = 0; i < playerNum; i++){
            if (PhotonNetwork.LocalPlayer == PhotonNetwork.PlayerList[i]){
                changeTurnProps["turn"] = false;
                PhotonNetwork.LocalPlayer.SetCustomProperties(changeTurnProps);
                // The next player wraps around: with three players, i = 2 gives j = 3, reset to 0.
                int j = i + 1;
                if (j == playerNum){
                    j = 0;
                }
                // The same table is refilled, first clearing the local player's turn flag, then
                // setting it on player j.
                changeTurnProps["turn"] = true;     
                PhotonNetwork.PlayerList[j].SetCustomProperties(changeTurnProps);
                Debug.LogError($"j = {j}");
            }              
        }
        Debug.LogError($"turn change");
    }
}
