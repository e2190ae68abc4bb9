using UnityEngine;
using Photon.Pun;
using TMPro;

public class PlayerName : MonoBehaviourPunCallbacks
{
    // Start is called before the first frame update
    void Start()
    {
        TextMeshPro Name = GetComponent<TextMeshPro>();
        // Shows the owner of this PhotonView, so each networked object names its own player.
        Name.text = photonView.Owner.NickName ?? "";
    }
}
