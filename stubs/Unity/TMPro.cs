// Stand-in for TextMesh Pro (TMPro), Unity UI (UnityEngine.UI) and the WebGL input plug-in (WebGLSupport):
// the texts, fields and buttons that the scripts set and read.
using UnityEngine;

namespace TMPro
{
    public class TextMeshPro : MonoBehaviour
    {
        public string text;
        public TMP_FontAsset font;
        public float fontSize;
        public TextAlignmentOptions alignment;
    }

    public class TMP_FontAsset : Object { }

    public enum TextAlignmentOptions { Center }

    public class TMP_InputField : MonoBehaviour
    {
        /// <summary>The message that the scene wires to a change of text, as Unity's On Value Changed event.</summary>
        public string onValueChanged;
        string value = "";

        public string text
        {
            get => value;
            set
            {
                this.value = value;
                if (onValueChanged != null) gameObject.SendMessage(onValueChanged);
            }
        }
    }
}

namespace UnityEngine.UI
{
    public class Button : MonoBehaviour
    {
        public bool interactable = true;
    }
}

namespace WebGLSupport
{
    public class WebGLInput : MonoBehaviour { }
}
