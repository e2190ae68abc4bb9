/*
 * Shows the room number from GetRoomID.room_id as this label's text once the room is joined.
 */
using UnityEngine;
using TMPro;
using Photon.Pun;
using Photon.Realtime;

public class RoomID : MonoBehaviourPunCallbacks
{
    public override void OnJoinedRoom()
    {
        
        var room_id =GetRoomID.room_id;
        
        TextMeshPro roomIdDate=GetComponent<TextMeshPro>();
        roomIdDate.text="部屋番号:"+room_id;
   
    }

}
