/*
 * Copies this object's TextMeshPro input text into the static player_name when InputText runs,
 * adding WebGLInput to obj on non-mobile platforms.
 */
using UnityEngine;
using WebGLSupport;
using TMPro;

public class GetName : MonoBehaviour
{
    [SerializeField]
    public GameObject obj;

    public static string player_name;
    TMP_InputField inputfield;
    // Start is called before the first frame update
    void Start()
    {
        inputfield = GetComponent<TMP_InputField>();
        if(!Application.isMobilePlatform)
        {
            obj.AddComponent<WebGLInput>();
        }
    }
    public void InputText()
    {
        player_name = inputfield.text;
    }
}
