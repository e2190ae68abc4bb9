/*
 * Shows the length of the room's "yamahuda" int array as the remaining-deck label. It updates only
 * when that room property changes, so the text keeps its prior content until the first change.
 */
using System.Collections;
using UnityEngine;
using TMPro;
using Photon.Pun;
using Photon.Realtime;
using ExitGames.Client.Photon;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public class YamahudaDisp : MonoBehaviourPunCallbacks
{
    public override void OnRoomPropertiesUpdate(Hashtable changedProps)
    {
        TextMeshPro textMeshPro = GetComponent<TextMeshPro>();
        if (changedProps.ContainsKey("yamahuda"))
        {
            int[] yamahuda = (int[])PhotonNetwork.CurrentRoom.CustomProperties["yamahuda"];

            textMeshPro.text = $"残り山札:{yamahuda.Length}";

        }
    }
}
