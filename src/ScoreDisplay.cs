/*
 * Shows on a TextMeshPro the "score" custom property of the player PosNum places after the local
 * player in Photon's player list, counting round the list. Start sets it once, and
 * OnPlayerPropertiesUpdate repeats the same steps whenever any player's score changes.
 */
using System.Collections;
using UnityEngine;
using TMPro;
using Photon.Pun;
using Photon.Realtime;
using ExitGames.Client.Photon;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public class ScoreDisplay : MonoBehaviourPunCallbacks //得点表示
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
		// The offset wraps as often as needed; with 3 players, local index 2 and PosNum 2, p is 4
		// then 1.
		p = i + PosNum;
		while (!(p < c))
		{
			p -= c;
		}

		// The "score" property must already hold an int on that player when this runs.
		int n = (int)PhotonNetwork.PlayerList[p].CustomProperties["score"];
		TextMeshPro textMeshPro = GetComponent<TextMeshPro>();
		// Seats beyond the player count keep their text.
		if (PosNum < c)
		{
			textMeshPro.text = $"{n}";
		}

	}

	public override void OnPlayerPropertiesUpdate(Player targetPlayer, Hashtable changedProps)
	{
		// The shown player is looked up again on each change, because the player list and the
		// local index may no longer match what Start saw.
		if (changedProps.ContainsKey("score"))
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
			while (!(p < c))
			{
				p -= c;
			}

			int n = (int)PhotonNetwork.PlayerList[p].CustomProperties["score"];
			TextMeshPro textMeshPro = GetComponent<TextMeshPro>();
			if (PosNum < c)
			{
				textMeshPro.text = $"{n}";
			}
		}
	}
}
