// The example's scene-building kit: what Unity's scene and prefab files hold, made in code.
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Ui
{
    // An empty UI object under parent.
    public static GameObject Node(string name, GameObject parent = null, bool active = true)
    {
        var go = new GameObject(name);
        go.AddComponent<RectTransform>();
        if (parent != null) go.transform.SetParent(parent.transform, false);
        go.SetActive(active);
        return go;
    }

    public static T Add<T>(GameObject go, params object[] fieldValues) where T : Component, new()
    {
        var c = go.GetComponent<T>() ?? go.AddComponent<T>();
        for (int i = 0; i < fieldValues.Length; i += 2) Set(c, (string)fieldValues[i], fieldValues[i + 1]);
        return c;
    }

    // As Unity's serializer fills a field, public or [SerializeField] private.
    public static void Set(object target, string field, object value)
    {
        for (var type = target.GetType(); type != null; type = type.BaseType)
        {
            var f = type.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
            if (f != null) { f.SetValue(target, value); return; }
        }
        throw new MissingFieldException(target.GetType().Name, field);
    }

    public static Text Label(GameObject parent, string name, string text = "", bool active = true)
    {
        var t = Add<Text>(Node(name, parent, active));
        t.text = text;
        return t;
    }

    public static Image Picture(GameObject parent, string name, string sprite = null, bool active = true)
    {
        var image = Add<Image>(Node(name, parent, active));
        if (sprite != null) image.sprite = new Sprite(sprite);
        return image;
    }

    // A button with its image, a "Text" child and the click sound, wired as a scene wires its handler.
    public static Button Button(GameObject parent, string name, Action onClick = null, string text = null, bool active = true)
    {
        var go = Node(name, parent, active);
        Add<Image>(go);
        var button = Add<Button>(go);
        Add<ButtonSound>(go);
        if (text != null) Label(go, "Text", text);
        if (onClick != null) button.onClick.AddListener(() => onClick());
        return button;
    }
}
