/*
 * Counts how many entries of the room's "sutehuda" int array equal SutehudaNum and shows the
 * result as "×count". The count is set in Start and again whenever that room property changes.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using TMPro;
using Photon.Pun;
using Photon.Realtime;
using ExitGames.Client.Photon;

public class SutehudaManager : MonoBehaviourPunCallbacks
{
	[SerializeField] public int SutehudaNum = 0;

	void Start()
	{
		TextMeshPro textMeshPro = GetComponent<TextMeshPro>();

		int[] sutehuda = (int[])PhotonNetwork.CurrentRoom.CustomProperties["sutehuda"];
		List<int> list = sutehuda.ToList();
		// For example, the array {3,1,3} with SutehudaNum 3 shows ×2. The property must already be
		// set when Start runs.
		int count = list.Count(x => x == SutehudaNum);
		textMeshPro.text = $"×{count}";
	}

	public override void OnRoomPropertiesUpdate(Hashtable changedProps)
	{
		TextMeshPro textMeshPro = GetComponent<TextMeshPro>();
		if (changedProps.ContainsKey("sutehuda"))
		{
			int[] sutehuda = (int[])PhotonNetwork.CurrentRoom.CustomProperties["sutehuda"];
			List<int> list = sutehuda.ToList();
			int count = list.Count(x => x == SutehudaNum);
			textMeshPro.text = $"×{count}";
		}
	}

}
