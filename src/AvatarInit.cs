/*
 * Avatar-selection buttons: hovering shows a frame, and a click marks one of three choices, stores
 * its prefab names in static fields that Connect publishes on start, and plays a sound.
 */
using UnityEngine;

public class AvatarInit : MonoBehaviour
{
    public AudioClip sound;
    private AudioSource SE;
    public static string AvatarName;
    public static string AvatarNameMini;
    [SerializeField] public GameObject frame;
    [SerializeField] public GameObject chooseframe1;
    [SerializeField] public GameObject chooseframe2;
    [SerializeField] public GameObject chooseframe3;
    private void Start()
    {
        // The clicks play through this source, so the object needs an AudioSource.
        SE = GetComponent<AudioSource>();
    }
    public void OverMouse()
    {
        frame.SetActive(true);
    }

    public void LeftMouse()
    {
        frame.SetActive(false);
    }
    public void ClickAvatar1()
    {
        // Hiding all three first leaves only the clicked choice framed, whatever was selected
        // before.
        chooseframe1.SetActive(false);
        chooseframe2.SetActive(false);
        chooseframe3.SetActive(false);
        // Until one is clicked both names stay null and Connect substitutes Avatar1.
        AvatarName = "Avatar1";
        AvatarNameMini = "Avatar1Mini";
        chooseframe1.SetActive(true);
        SE.PlayOneShot(sound);
    }
    public void ClickAvatar2()
    {
        chooseframe1.SetActive(false);
        chooseframe2.SetActive(false);
        chooseframe3.SetActive(false);
        AvatarName = "Avatar2";
        AvatarNameMini = "Avatar2Mini";
        chooseframe2.SetActive(true);
        SE.PlayOneShot(sound);
    }
    public void ClickAvatar3()
    {
        chooseframe1.SetActive(false);
        chooseframe2.SetActive(false);
        chooseframe3.SetActive(false);
        AvatarName = "Avatar3";
        AvatarNameMini = "Avatar3Mini";
        chooseframe3.SetActive(true);
        SE.PlayOneShot(sound);
    }
}
