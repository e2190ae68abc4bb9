/*
 * Shows the room's "zyun" int property in the 第n順 label, refreshed only when that property
 * changes; for example, 3 gives 第3順.
 */
using System.Collections;
using UnityEngine;
using TMPro;
using Photon.Pun;
using Photon.Realtime;
using ExitGames.Client.Photon;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public class ZyunDisp : MonoBehaviourPunCallbacks
{
	public override void OnRoomPropertiesUpdate(Hashtable changedProps)
	{
		TextMeshPro textMeshPro = GetComponent<TextMeshPro>();
		if (changedProps.ContainsKey("zyun"))
		{
			int count = (int)PhotonNetwork.CurrentRoom.CustomProperties["zyun"];

			textMeshPro.text = $"第{count}順";

		}
	}
}
