using System.Collections;
using UnityEngine;
using TMPro;
using Photon.Pun;
using Photon.Realtime;
using ExitGames.Client.Photon;
using Hashtable = ExitGames.Client.Photon.Hashtable;

/// <summary>
/// Places turn markers for whichever player's "turn" property changed, at the table position seen
/// from the local seat.
/// </summary>
public class TumoManager : MonoBehaviourPunCallbacks
{
    public static GameObject obj_tumo;
    Vector3 positionT = new Vector3(0, 0, 1);
    public static GameObject obj_tumo2;
    Vector3 positionT2 = new Vector3(0, 0, 1);
    public override void OnPlayerPropertiesUpdate(Player targetPlayer, Hashtable changedProps)
    {
        if (changedProps.ContainsKey("turn"))
        {
            // Old markers are removed first so only the latest turn holder is marked.
            Destroy(obj_tumo);
            Destroy(obj_tumo2);

            bool a = (bool)PhotonNetwork.CurrentRoom.CustomProperties["AtackMode"];
            int c = PhotonNetwork.CurrentRoom.PlayerCount;
            int h = 0, ta = 0;
            string si = "0";

            for (int j = 0; j < c; j++)
            {
                if (PhotonNetwork.LocalPlayer == PhotonNetwork.PlayerList[j])
                {
                    h = j;
                }
                if (targetPlayer == PhotonNetwork.PlayerList[j])
                {
                    ta = j;
                }
            }

            int i = h;
            int p = 0;
            // Counts seats clockwise from the local player to the target, wrapping at the end; at
            // most four seats are checked.
            for (int j = h; j < h + 4; j++)
            {
                if (!(i < c))
                {
                    i = 0;
                }
                if (i == ta)
                {
                    break;
                }
                i++;
                p++;
            }

            // p is 0 when the target is the local player, leaving si as "0", so that prefab name
            // is loaded.
            if (p == 1)
            {
                si = "tumoR";
                positionT = new Vector3(6.8f, 3.2f, 2);

            }
            else if (p == 2)
            {
                si = "tumoU";
                positionT = new Vector3(-3.4f, 4.2f, 1);
            }
            else if (p == 3)
            {
                si = "tumoL";
                positionT = new Vector3(-7.9f, -1.7f, -1);
            }

            GameObject gameObj1 = Resources.Load<GameObject>(si);
            obj_tumo = Instantiate(gameObj1, positionT, Quaternion.identity);
            // In attack mode a second marker of the same prefab sits beside the first.
            if (a == true)
            {
                if (p == 1)
                {
                    positionT2 = new Vector3(6.7f, 3.7f, 3);
                }
                else if (p == 2)
                {
                    positionT2 = new Vector3(-4.3f, 4.2f, 1);
                }
                else if (p == 3)
                {
                    positionT2 = new Vector3(-8.1f, -2.5f, -2);
                }

                obj_tumo2 = Instantiate(gameObj1, positionT2, Quaternion.identity);
            }
        }
    }
}
