/*
 * When any player's "turn" property changes, removes the draw-card objects shown before and spawns
 * one at the seat of the player whose property changed, as seen from the local player. The seat is
 * the number of steps from the local player's list position to that player's, counting round the
 * list. Seats 1 to 3 each choose a Resources prefab name and a position. In the room's AtackMode a
 * second copy of the same prefab is placed beside the first. The static fields hold the current
 * objects so that the next update can destroy them.
 */
using System.Collections;
using UnityEngine;
using TMPro;
using Photon.Pun;
using Photon.Realtime;
using ExitGames.Client.Photon;
using Hashtable = ExitGames.Client.Photon.Hashtable;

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
            Destroy(obj_tumo);
            Destroy(obj_tumo2);

            // AtackMode must already be set as a bool room property before any turn change
            // arrives.
            bool atack_mode = (bool)PhotonNetwork.CurrentRoom.CustomProperties["AtackMode"];
            int count = PhotonNetwork.CurrentRoom.PlayerCount;
            int playernum = 0, targetnum = 0;
            string tumoName = "0";

            for (int j = 0; j < count; j++)
            {
                if (PhotonNetwork.LocalPlayer == PhotonNetwork.PlayerList[j])
                {
                    playernum = j;
                }
                if (targetPlayer == PhotonNetwork.PlayerList[j])
                {
                    targetnum = j;
                }
            }

            int i = playernum;
            int seat = 0;
            // The walk takes at most four steps, so seats 0 to 3 cover up to four players. Example
            // with 3 players, local index 2 and target index 0: i goes 2 to 3, wraps to 0 and
            // matches, giving seat 1.
            for (int j = playernum; j < playernum + 4; j++)
            {
                if (!(i < count))
                {
                    i = 0;
                }
                if (i == targetnum)
                {
                    break;
                }
                i++;
                seat++;
            }

            // seat is 0 when the target is the local player, leaving tumoName as "0", so that prefab
            // name is loaded.
            if (seat == 1)
            {
                tumoName = "tumoR";
                positionT = new Vector3(6.8f, 3.2f, 2);

            }
            else if (seat == 2)
            {
                tumoName = "tumoU";
                positionT = new Vector3(-3.4f, 4.2f, 1);
            }
            else if (seat == 3)
            {
                tumoName = "tumoL";
                positionT = new Vector3(-7.9f, -1.7f, -1);
            }

            // For seat 0 neither position is reassigned, so the objects reuse the last positions
            // set, which start at (0,0,1).
            GameObject tumoobj = Resources.Load<GameObject>(tumoName);
            obj_tumo = Instantiate(tumoobj, positionT, Quaternion.identity);
            if (atack_mode == true)
            {
                if (seat == 1)
                {
                    positionT2 = new Vector3(6.7f, 3.7f, 3);
                }
                else if (seat == 2)
                {
                    positionT2 = new Vector3(-4.3f, 4.2f, 1);
                }
                else if (seat == 3)
                {
                    positionT2 = new Vector3(-8.1f, -2.5f, -2);
                }

                // The second copy uses the same prefab as the first, at its own seat-specific
                // position.
                obj_tumo2 = Instantiate(tumoobj, positionT2, Quaternion.identity);
            }
        }
    }
}
