using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The player's part: puts up each scene's objects (described in Scenes/*.json, the way the editor
/// saves a scene), finds objects by name for typed input, and prints the active UI.
/// </summary>
public static class Host
{
    static readonly List<GameObject> sRoots = new List<GameObject>();

    /// <summary>The first scene: the Main object and the UI root canvas with its layers.</summary>
    public static void CreateFirstScene()
    {
        // The player has the game's scripts loaded before its first scene names their classes.
        _ = typeof(Main).Assembly;
        SceneManager.sceneLoaded += (scene, mode) => { if (scene.name == "Game") PutUp("Game"); };
        PutUp("Main");
    }

    /// <summary>The scene file's root is an inactive holder: its children become the scene's root objects.</summary>
    static void PutUp(string scene)
    {
        var holder = Object.Instantiate(Resources.Load<GameObject>("Scenes/" + scene));
        foreach (var child in new List<Transform>(Children(holder.transform)))
        {
            child.SetParent(null, false);
            sRoots.Add(child.gameObject);
        }
        Object.Destroy(holder);
    }

    static IEnumerable<Transform> Children(Transform t)
    {
        foreach (Transform child in t) yield return child;
    }

    /// <summary>The first active object of that name, searched through the scenes' objects.</summary>
    public static GameObject Find(string name)
    {
        sRoots.RemoveAll(root => root == null);
        foreach (var root in sRoots)
        {
            var found = Find(root.transform, name);
            if (found != null) return found;
        }
        return null;
    }

    static GameObject Find(Transform t, string name)
    {
        if (t == null || !t.gameObject.activeInHierarchy) return null;
        if (t.name == name) return t.gameObject;
        foreach (var child in Children(t))
        {
            var found = Find(child, name);
            if (found != null) return found;
        }
        return null;
    }

    public static bool Click(string name, Vector2? at = null)
    {
        var go = Find(name);
        if (go != null) PointerDriver.Click(go, at);
        return go != null;
    }

    public static bool Drag(string name, Vector2 from, Vector2 to)
    {
        var go = Find(name);
        // A finger holds the drag for a second, about sixty frames.
        if (go != null) PointerDriver.Drag(go, from, to, 60);
        return go != null;
    }

    /// <summary>The active UI tree, one object a line, with the text each one shows (and its colour when not white) and each toggle's state; then where the camera looks.</summary>
    public static string Show()
    {
        var sb = new StringBuilder();
        sRoots.RemoveAll(root => root == null);
        foreach (var root in sRoots)
            if (root.GetComponent<Canvas>() != null) Print(root.transform, 0, sb);
        // The screen's view of the scene follows the camera; the ships, bullets and effects in it.
        if (Find("Camera") is { } camera) sb.Append("Camera: ").AppendLine(camera.transform.position.ToString());
        if (Find("GameContainer") is { } game)
            foreach (var group in Children(game.transform))
            {
                var names = new List<string>();
                foreach (var child in Children(group)) if (child.gameObject.activeSelf) names.Add(child.name);
                if (group.gameObject.activeInHierarchy) sb.Append(group.name).Append(": ").AppendLine(string.Join(", ", names));
            }
        return sb.ToString();
    }

    static void Print(Transform t, int depth, StringBuilder sb)
    {
        if (!t.gameObject.activeInHierarchy) return;
        var text = t.GetComponent<Text>();
        sb.Append(' ', depth * 2).Append(t.name);
        if (text != null && text.text != "") sb.Append(": ").Append(text.text);
        if (text != null && ColorUtility.ToHtmlStringRGB(text.color) is var rgb && rgb != "FFFFFF") sb.Append(" #").Append(rgb);
        var toggle = t.GetComponent<Toggle>();
        if (toggle != null) sb.Append(toggle.isOn ? " [on]" : " [off]");
        sb.AppendLine();
        foreach (var child in Children(t)) Print(child, depth + 1, sb);
    }
}
