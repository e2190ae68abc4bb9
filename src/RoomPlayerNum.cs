/*
 * Keeps this label and StartButton in step with the room's player count. A lone player sees a
 * waiting message and a disabled button; two or more players see a start-with-N label and an
 * enabled button. The same check runs on joining the room and whenever a player enters or leaves.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

using Photon.Pun;
using Photon.Realtime;

public class RoomPlayerNum : MonoBehaviourPunCallbacks
{
    [SerializeField]
    public Button StartButton;

    public override void OnJoinedRoom(){
        
        TextMeshPro text = GetComponent<TextMeshPro>();
        int player_num=PhotonNetwork.CurrentRoom.PlayerCount;

        if (player_num==1){
            text.text="参加者を待っています";
            StartButton.interactable=false;
        }
        else{
            // For three players this reads 3人で開始する.
            text.text=($"{player_num}人で開始する");
            StartButton.interactable=true;
        }

    }

    public override void OnPlayerEnteredRoom(Player newPlayer){

        TextMeshPro text = GetComponent<TextMeshPro>();
        int player_num=PhotonNetwork.CurrentRoom.PlayerCount;

        if (player_num==1){
            text.text="参加者を待っています";
            StartButton.interactable=false;

        }
        else{
            text.text=($"{player_num}人で開始する");
            StartButton.interactable=true;
        }
    }


    public override void OnPlayerLeftRoom(Player otherPlayer){

        TextMeshPro text = GetComponent<TextMeshPro>();
        int player_num=PhotonNetwork.CurrentRoom.PlayerCount;

        if (player_num==1){
            text.text="参加者を待っています";
            StartButton.interactable=false;    

        }
        else{
            text.text=($"{player_num}人で開始する");
            StartButton.interactable=true;
        }
    }

}
