/*
 * Plays sound1 on click, then loads the scene named in scene after 0.3 s.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Photon.Pun; 
using Photon.Realtime;

public class SceneChange : MonoBehaviour
{
    public AudioClip sound1;
    AudioSource SE;
    [SerializeField]
    public string scene;


    // Start is called before the first frame update
    void Start()
    {
        SE=GetComponent<AudioSource>();
    }

    public void OnClick()
    {
        SE.PlayOneShot(sound1);
        StartCoroutine("Cooltime");
    }

    IEnumerator Cooltime()
    {
        // The wait gives the click sound time to play before LoadScene replaces this scene.
        yield return new WaitForSeconds(0.3f);
        SceneManager.LoadScene (scene);
    }

}
