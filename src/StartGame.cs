/*
 * Ends the waiting room. ClickStart plays the error clip when fewer than two players are present.
 * Otherwise it has every client, through the server, run EndWaiting, which removes the networked
 * avatar and name objects, closes the room to newcomers and loads the Table scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Photon.Pun;

public class StartGame : MonoBehaviourPunCallbacks
{
    [SerializeField] public GameObject Waiting;
    public static GameObject obj_avatar;
    public AudioClip error;
    AudioSource SE;

    void Start()
    {
        SE = GetComponent<AudioSource>();
    }

    public void ClickStart()
    {
        int c = PhotonNetwork.CurrentRoom.PlayerCount;
        if (c >= 2)
        {
            photonView.RPC(nameof(EndWaiting), RpcTarget.AllViaServer);
        }
        else
        {
            SE.PlayOneShot(error);
        }

    }

    [PunRPC]
    public void EndWaiting()
    {
        PhotonNetwork.Destroy(Connect.obj_avatar);
        PhotonNetwork.Destroy(Connect.obj_name);
        PhotonNetwork.CurrentRoom.IsOpen = false;
        SceneManager.LoadScene("Table");
    }
}
