// The host's scene-building helpers: the stand-in for what the Unity editor's scene and prefab files would hold.
using System;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Build
{
    // The prefab library: assets kept across scene loads, under an inactive root so that they get no messages.
    private static Transform _library;

    public static Transform Library
    {
        get
        {
            if (_library == null)
            {
                var root = new GameObject("Library");
                root.SetActive(false);
                Object.DontDestroyOnLoad(root);
                _library = root.transform;
            }
            return _library;
        }
    }

    // A new object under the parent (or at the root), at the given local position.
    public static GameObject Child(Transform parent, string name)
    {
        return Child(parent, name, Vector3.zero);
    }

    public static GameObject Child(Transform parent, string name, Vector3 localPosition)
    {
        var go = new GameObject(name);
        if (parent != null)
        {
            go.transform.parent = parent;
        }
        go.transform.localPosition = localPosition;
        go.transform.localRotation = Quaternion.identity;
        return go;
    }

    public static T Add<T>(Transform parent, string name) where T : Component
    {
        return Child(parent, name).AddComponent<T>();
    }

    // A prefab asset: an object in the library, given its component.
    public static T Prefab<T>(string name) where T : Component
    {
        return Add<T>(Library, name);
    }

    public static GameObject Prefab(string name)
    {
        return Child(Library, name);
    }

    public static BoxCollider Box(GameObject go, Vector3 center, Vector3 size, bool trigger)
    {
        var box = go.AddComponent<BoxCollider>();
        box.center = center;
        box.size = size;
        box.isTrigger = trigger;
        return box;
    }

    public static Rigidbody Kinematic(GameObject go)
    {
        var body = go.AddComponent<Rigidbody>();
        body.isKinematic = true;
        body.useGravity = false;
        return body;
    }

    // Blank art: a mesh renderer with an empty material under "Model/Mesh".
    public static Renderer Mesh(Transform parent, string path)
    {
        var current = parent;
        foreach (var part in path.Split('/'))
        {
            var next = current.Find(part);
            current = next != null ? next : Child(current, part).transform;
        }
        var renderer = current.GetComponent<Renderer>();
        if (renderer == null)
        {
            renderer = current.gameObject.AddComponent<Renderer>();
            renderer.material = Art.Material(current.name);
        }
        return renderer;
    }

    public static int Layer(string name)
    {
        return LayerMask.NameToLayer(name);
    }
}

// Blank placeholder art: empty materials and textures, silent sounds and animation clips with a length.
public static class Art
{
    public static Material Material(string name)
    {
        return new Material(name);
    }

    public static Texture2D Texture(string name)
    {
        var texture = new Texture2D(4, 4);
        texture.name = name;
        return texture;
    }

    public static AudioClip Sound(string name, float length)
    {
        return new AudioClip(name, length);
    }

    public static AnimationClip Clip(string name, float length)
    {
        return new AnimationClip(name, length);
    }

    // An Animation holding the named clips; each entry is "Name" or "Name:length" (default one second).
    public static Animation Animation(GameObject go, params string[] clips)
    {
        var animation = go.AddComponent<Animation>();
        foreach (var entry in clips)
        {
            var parts = entry.Split(':');
            var length = parts.Length > 1 ? float.Parse(parts[1], System.Globalization.CultureInfo.InvariantCulture) : 1f;
            animation.AddClip(Clip(parts[0], length), parts[0]);
        }
        return animation;
    }
}
