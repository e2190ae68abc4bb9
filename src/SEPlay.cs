/*
 * Plays one of six sound clips through this object's AudioSource, picked by a string key; Start
 * caches the AudioSource, so sePlay must not be called before it.
 */
using UnityEngine;

public class SEPlay : MonoBehaviour
{
    [SerializeField] AudioClip[] audioClips;
    AudioSource audioSource;

    // Start is called before the first frame update
    void Start()
    {
        audioSource = GetComponent<AudioSource>();
    }

    public void sePlay(string SEName)
    {
        // Each key maps to a fixed index in audioClips, so the array needs at least six clips in
        // this order; an unknown key plays nothing.
        switch (SEName)
        {
            case "Pai":
                audioSource.PlayOneShot(audioClips[0]);
                break;
            case "Atack":
                audioSource.PlayOneShot(audioClips[1]);
                break;
            case "Run":
                audioSource.PlayOneShot(audioClips[2]);
                break;
            case "Error":
                audioSource.PlayOneShot(audioClips[3]);
                break;
            case "Shan":
                audioSource.PlayOneShot(audioClips[4]);
                break;
            case "Koto":
                audioSource.PlayOneShot(audioClips[5]);
                break;
        }
    }
}
