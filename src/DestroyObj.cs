/*
 * Plays a sound effect and destroys the assigned object when clicked.
 */
using UnityEngine;

public class DestroyObj : MonoBehaviour
{
    [SerializeField]
    public GameObject obj;

    public void OnClick() {
        SEPlay SE = GameObject.Find("SoundEffect").GetComponent<SEPlay>();
        SE.sePlay("Shan");
        Destroy(obj);
    }
}
