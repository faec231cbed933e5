using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// What Unity's editor would hold, made in code: objects, placeholder art, UI, colliders and the button wiring
/// (persistent listeners, which Instantiate carries over). Shared by the scene and prefab builders.
/// </summary>
public static class Kit
{
    /// <summary>A plain object under parent at local (x, y).</summary>
    public static GameObject Go(string name, Transform parent = null, float x = 0, float y = 0)
    {
        var go = new GameObject(name);
        if (parent != null)
        {
            go.transform.SetParent(parent, false);
        }
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }

    public static T Add<T>(string name, Transform parent = null, float x = 0, float y = 0) where T : Component
    {
        return Go(name, parent, x, y).AddComponent<T>();
    }

    /// <summary>Finds a descendant by path, as the scripts' Find does.</summary>
    public static Transform At(Component root, string path)
    {
        return root.transform.Find(path);
    }

    /// <summary>A blank placeholder sprite of w x h pixels (100 pixels per unit), its own texture.</summary>
    public static UnityEngine.Sprite Blank(int w = 100, int h = 100)
    {
        var tex = new Texture2D(w, h);
        tex.name = "blank";
        return UnityEngine.Sprite.Create(tex, new Rect(0, 0, w, h), Vector2.one * 0.5f, 100);
    }

    /// <summary>A world sprite of w x h units; with collider, a BoxCollider2D of the same size.</summary>
    public static SpriteRenderer Sprite(string name, Transform parent, float x = 0, float y = 0, float w = 1, float h = 1, bool collider = false)
    {
        var sr = Add<SpriteRenderer>(name, parent, x, y);
        sr.sprite = Blank((int)(w * 100), (int)(h * 100));
        if (collider)
        {
            sr.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(w, h);
        }
        return sr;
    }

    /// <summary>A UI rect under parent, anchored at its centre, at (x, y) pixels from it.</summary>
    public static RectTransform Ui(string name, Transform parent, float x = 0, float y = 0, float w = 100, float h = 100)
    {
        var rt = new GameObject(name).AddComponent<RectTransform>();
        rt.SetParent(parent, false);
        rt.sizeDelta = new Vector2(w, h);
        rt.anchoredPosition = new Vector2(x, y);
        return rt;
    }

    public static Image Image(string name, Transform parent, float x = 0, float y = 0, float w = 100, float h = 100)
    {
        var img = Ui(name, parent, x, y, w, h).gameObject.AddComponent<Image>();
        img.sprite = Blank((int)w, (int)h);
        return img;
    }

    public static Text Text(string name, Transform parent, float x = 0, float y = 0, float w = 300, float h = 60)
    {
        return Ui(name, parent, x, y, w, h).gameObject.AddComponent<Text>();
    }

    /// <summary>An image button whose onClick calls handler, as the editor wires it.</summary>
    public static Button Button(string name, Transform parent, UnityAction handler, float x = 0, float y = 0, float w = 100, float h = 100)
    {
        var b = Image(name, parent, x, y, w, h).gameObject.AddComponent<Button>();
        if (handler != null)
        {
            b.onClick.AddPersistentListener(handler);
        }
        return b;
    }

    /// <summary>A button whose handler takes a fixed argument set in the editor.</summary>
    public static Button Button<T>(string name, Transform parent, UnityAction<T> handler, T argument, float x = 0, float y = 0, float w = 100, float h = 100)
    {
        // A bare null with int positions binds here and takes x as the argument: no handler needs (UnityAction)null.
        if (handler == null)
        {
            throw new ArgumentNullException("handler", "a button without a handler: pass (UnityAction)null");
        }
        var b = Image(name, parent, x, y, w, h).gameObject.AddComponent<Button>();
        b.onClick.AddPersistentListener(handler, argument);
        return b;
    }

    /// <summary>The main camera and a screen-space canvas tagged and named Canvas, centred on the screen.</summary>
    public static Canvas Stage(float orthographicSize = 5f)
    {
        var cam = Add<Camera>("Main Camera", null, 0, 0);
        cam.tag = "MainCamera";
        cam.orthographicSize = orthographicSize;
        cam.transform.position = new Vector3(0, 0, -10);
        var canvas = new GameObject("Canvas").AddComponent<Canvas>();
        canvas.tag = "Canvas";
        var rt = (RectTransform)canvas.transform;
        rt.sizeDelta = new Vector2(Screen.width, Screen.height);
        rt.position = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
        return canvas;
    }

    /// <summary>A DragonBones armature holding the named animations (name, seconds) the scripts play.</summary>
    public static DragonBones.UnityArmatureComponent Armature(string name, Transform parent, float x, float y, params object[] nameAndSeconds)
    {
        var arm = Add<DragonBones.UnityArmatureComponent>(name, parent, x, y);
        for (int i = 0; i + 1 < nameAndSeconds.Length; i += 2)
        {
            arm.AddAnimation((string)nameAndSeconds[i], Convert.ToSingle(nameAndSeconds[i + 1]));
        }
        return arm;
    }

    /// <summary>A legacy Animation with clips (name, seconds) that does not play by itself.</summary>
    public static Animation Animation(GameObject go, params object[] nameAndSeconds)
    {
        var anim = go.AddComponent<Animation>();
        anim.playAutomatically = false;
        for (int i = 0; i + 1 < nameAndSeconds.Length; i += 2)
        {
            anim.AddClip(AnimationClip.StandInCreate((string)nameAndSeconds[i], Convert.ToSingle(nameAndSeconds[i + 1])), (string)nameAndSeconds[i]);
        }
        return anim;
    }

    /// <summary>A particle system that waits for the scripts to play it.</summary>
    public static ParticleSystem Particle(string name, Transform parent, float x = 0, float y = 0)
    {
        var ps = Add<ParticleSystem>(name, parent, x, y);
        var main = ps.main;
        main.playOnAwake = false;
        main.loop = false;
        return ps;
    }

    /// <summary>
    /// Fills every still-empty public Transform field of c with a child object named after the field, holding a
    /// SpriteRenderer, under parent: the editor's part slots.
    /// </summary>
    public static void Slots(Component c, Transform parent)
    {
        foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            if (f.FieldType == typeof(Transform) && (Transform)f.GetValue(c) == null)
            {
                f.SetValue(c, Sprite(f.Name, parent).transform);
            }
        }
    }

    /// <summary>A BasePopUp root as the editor holds it: full-screen mask and the container that animates.</summary>
    public static T Popup<T>(string name, float w = 800, float h = 600) where T : BasePopUp
    {
        var root = Ui(name, null, 0, 0, Screen.width, Screen.height);
        var p = root.gameObject.AddComponent<T>();
        p.mask = Image("mask", root, 0, 0, Screen.width, Screen.height);
        p.container = Ui("container", root, 0, 0, w, h);
        return p;
    }

    /// <summary>
    /// The levels' common buttons on a CommUIButtonController, behind the level's own UI: camera, home, map (or the
    /// level's own map handler), sound (with its off child) and store.
    /// </summary>
    public static CommUIButtonController CommButtons(Transform canvas, UnityAction onMap = null)
    {
        RectTransform bar = Ui("CommUI", canvas, 0, 0, 0, 0);
        bar.SetAsFirstSibling();
        var comm = bar.gameObject.AddComponent<CommUIButtonController>();
        Button("btnHome", bar, comm.OnClickHomeButton, -580, 300, 80, 80);
        Button("btnMap", bar, onMap ?? comm.OnClickMapButton, -490, 300, 80, 80);
        Button("btnCamera", bar, comm.OnClickCameraButton, 400, 300, 80, 80);
        Button("btnStore", bar, comm.OnClickStore, 490, 300, 80, 80);
        var sound = Image("btnSound", bar, 580, 300, 80, 80).gameObject.AddComponent<UnityEngine.UI.Button>();
        sound.onClick.AddPersistentListener(comm.OnAudioChange, sound.transform);
        Image("off", sound.transform).gameObject.SetActive(false);
        return comm;
    }
}
