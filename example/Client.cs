// The host's part inside one player's load context: it drives that player's copy of the engine and
// answers the typed commands (click, type, show, quit). Host calls it by reflection, with strings only.
using System;
using System.Linq;
using Photon.Pun;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Client
{
    public static string Boot()
    {
        typeof(GameManager).Assembly.GetTypes(); // loads the game, where the scenes' scripts are found
        SceneManager.LoadScene("Title");
        return "";
    }

    public static string Frame()
    {
        Engine.Frame();
        return string.Join("\n", Engine.TakeLog());
    }

    public static string Command(string verb, string argument)
    {
        var words = argument.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        if (verb == "show") return string.Join("\n", Engine.Live().Select(Describe));
        if (verb == "quit")
        {
            PhotonNetwork.Disconnect();
            return "";
        }
        if (verb != "click" && verb != "type") return $"unknown verb {verb}";
        var obj = Engine.Live().FirstOrDefault(o => words.Length > 0 && (o.name == words[0] || o.name == words[0] + "(Clone)"));
        if (obj == null) return $"unknown object {words.FirstOrDefault()}";
        var field = obj.GetComponent<TMP_InputField>();
        if (verb == "type" && field == null) return $"{obj.name} takes no text";
        if (verb == "type") field.text = words.Length > 1 ? words[1] : "";
        else if (obj.GetComponent<Button>()?.interactable != false) obj.SendMessage(words.Length > 1 ? words[1] : "OnClick");
        return "";
    }

    /// <summary>One line an object: indented by depth, with its text, sprite and button state.</summary>
    static string Describe(GameObject obj)
    {
        int depth = 0;
        for (var t = obj.transform.parent; t != null; t = t.parent) depth++;
        string line = new string(' ', 2 * depth) + obj.name;
        string text = obj.GetComponent<TextMeshPro>()?.text ?? obj.GetComponent<TMP_InputField>()?.text;
        if (text != null) line += $" \"{text}\"";
        var sprite = obj.GetComponent<SpriteRenderer>()?.sprite;
        if (sprite != null) line += $" [{sprite.name}]";
        var button = obj.GetComponent<Button>();
        if (button != null) line += button.interactable ? " (button)" : " (button off)";
        return line;
    }
}
