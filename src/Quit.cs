/*
 * Plays sound1 on click, then one second later disconnects from Photon and loads the Home scene.
 */
using Photon.Pun;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Photon.Realtime;
using TMPro;
using UnityEngine.SceneManagement;

public class Quit : MonoBehaviour
{
    public AudioClip sound1;
    AudioSource SE;

    // Start is called before the first frame update
    void Start()
    {
        SE = GetComponent<AudioSource>();
    }

    public void OnClick()
    {
        SE.PlayOneShot(sound1);
        // StartCoroutine finds Cooltime by its string name, so renaming it silently stops the
        // exit; the one-second wait lets the clip play before the scene changes.
        StartCoroutine("Cooltime");
    }

    private IEnumerator Cooltime()
    {
        yield return new WaitForSeconds(1.0f);
        PhotonNetwork.Disconnect();
        SceneManager.LoadScene("Home");
    }
}
