/*
 * Labels a discard pile with the nickname of the player PosNum places after the local player in
 * Photon's list; the label is set once, in Start.
 */
using UnityEngine;
using TMPro;
using Photon.Pun;
using Photon.Realtime;
using ExitGames.Client.Photon;

public class SutehudaNameDisplay : MonoBehaviourPunCallbacks //プレイヤー名表示
{
	[SerializeField] public int PosNum;
	void Start()
	{
		int p = 0;

		int i = 0;
		int c = PhotonNetwork.CurrentRoom.PlayerCount;
		for (int j = 0; j < c; j++)
		{
			if (PhotonNetwork.LocalPlayer == PhotonNetwork.PlayerList[j])
			{
				i = j;
			}
		}
		p = i + PosNum;
		// Only one wrap is applied, so PosNum must be below the player count; with 3 players,
		// local index 2 and PosNum 2, p is 1.
		if (!(p < c))
		{
			p -= c;
		}

		TextMeshPro playerNameText = GetComponent<TextMeshPro>();
		playerNameText.text = $"{PhotonNetwork.PlayerList[p].NickName}の捨て札";
	}
}
