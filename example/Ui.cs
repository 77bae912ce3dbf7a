// NGUI widgets built in code: the stand-in for the UI parts of the scene files (nothing is drawn).
using System;
using System.Linq;
using UnityEngine;

public static class Ui
{
    private static readonly string[] SpriteNames = Enum.GetNames(typeof(HUD.CrosshairType))
        .Concat(new[] { "RadioButtonOn", "RadioButtonOff", "Button", "Black", "Ruby", "Arrow", "Finger", "Phone" }).ToArray();

    private static UIAtlas _atlas;

    // The one atlas of the game's sprites (an asset kept in the library).
    public static UIAtlas Atlas
    {
        get
        {
            if (_atlas == null)
            {
                _atlas = Build.Prefab<UIAtlas>("Atlas");
                foreach (var name in SpriteNames)
                {
                    var sprite = new UIAtlas.Sprite();
                    sprite.name = name;
                    _atlas.spriteList.Add(sprite);
                }
            }
            return _atlas;
        }
    }

    // The UI root with its orthographic camera, which NGUI's clicks go through.
    public static Transform Root()
    {
        var root = Build.Child(null, "UI Root").AddComponent<UIRoot>().transform;
        var camera = Build.Child(root, "Camera").AddComponent<UICamera>().camera;
        camera.orthographic = true;
        camera.orthographicSize = 1f;
        camera.nearClipPlane = -10f;
        camera.farClipPlane = 10f;
        return root;
    }

    // A window: the component and a UIPanelAlpha (the alpha of everything in it).
    public static T Window<T>(Transform parent, string name, float alpha) where T : Component
    {
        var go = Build.Child(parent, name);
        go.AddComponent<UIPanelAlpha>().alpha = alpha;
        return go.AddComponent<T>();
    }

    public static UILabel Label(Transform parent, string name, string text)
    {
        var label = Build.Add<UILabel>(parent, name);
        label.text = text;
        return label;
    }

    public static T Sprite<T>(Transform parent, string name, string spriteName) where T : UISprite
    {
        var sprite = Build.Add<T>(parent, name);
        sprite.atlas = Atlas;
        sprite.spriteName = spriteName;
        return sprite;
    }

    public static UISprite Sprite(Transform parent, string name, string spriteName)
    {
        return Sprite<UISprite>(parent, name, spriteName);
    }

    // A button: a collider for the touch, a "Background" sprite and a "Label".
    public static GameObject Button(Transform parent, string name, string text)
    {
        var go = Build.Child(parent, name);
        Build.Box(go, Vector3.zero, Vector3.one, true);
        Sprite(go.transform, "Background", "Button");
        Label(go.transform, "Label", text);
        return go;
    }

    public static UIImageButton ImageButton(Transform parent, string name, string text)
    {
        return Button(parent, name, text).AddComponent<UIImageButton>();
    }

    public static UIButtonOffset OffsetButton(Transform parent, string name, string text)
    {
        return Button(parent, name, text).AddComponent<UIButtonOffset>();
    }

    public static T Button<T>(Transform parent, string name, string text) where T : Component
    {
        return Button(parent, name, text).AddComponent<T>();
    }

    // A counter: a label inside the object that the windows scale when it changes.
    public static UILabel Counter(Transform parent, string name)
    {
        return Label(Build.Child(parent, name).transform, "Label", string.Empty);
    }

    public static UISlider Slider(Transform parent, string name)
    {
        var go = Build.Child(parent, name);
        Sprite(go.transform, "Thumb", "Button");
        return go.AddComponent<UISlider>();
    }
}
