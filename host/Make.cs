/*
 * Small builders that assemble the scene objects in code. Every object from Obj carries a
 * RectTransform and is placed relative to its parent. Buttons, toggles and sliders get their calls
 * as persistent listeners through UnityEventTools, so the calls are stored on the event as the
 * Inspector would store them. Dialog builds the shared frame that OkCancel later fills with its OK
 * and Escape buttons.
 */
using TMPro;
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

// Small builders for scene objects, as the Inspector would set them up.
static class Make
{
    public static GameObject Obj(string name, Transform parent, float x = 0, float y = 0)
    {
        var go = new GameObject(name, typeof(RectTransform));
        // worldPositionStays false keeps local values, and localPosition is set after parenting,
        // so x and y are relative to parent.
        if (parent != null) go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }

    public static T Add<T>(GameObject go) where T : Component => go.AddComponent<T>();

    public static TextMeshProUGUI Label(string name, Transform parent, string text = "")
    {
        var l = Add<TextMeshProUGUI>(Obj(name, parent));
        l.text = text;
        return l;
    }

    public static TextMeshPro WorldLabel(string name, Transform parent, string text = "")
    {
        var l = Add<TextMeshPro>(Obj(name, parent));
        l.text = text;
        return l;
    }

    public static Image Image(string name, Transform parent, string sprite = null)
    {
        var i = Add<Image>(Obj(name, parent));
        if (sprite != null) i.sprite = Sprite(sprite);
        return i;
    }

    public static Button Button(string name, Transform parent, UnityAction call)
    {
        var b = Add<Button>(Image(name, parent).gameObject);
        if (call != null) UnityEventTools.AddPersistentListener(b.onClick, call);
        return b;
    }

    /// <summary>
    /// Always adds a listener, so call must not be null; arg is stored with it, e.g. 3 for btBuy3.
    /// </summary>
    public static Button Button(string name, Transform parent, UnityAction<int> call, int arg)
    {
        var b = Add<Button>(Image(name, parent).gameObject);
        UnityEventTools.AddIntPersistentListener(b.onClick, call, arg);
        return b;
    }

    // OK (Return) and Cancel (Escape); a dialog without Cancel takes Escape on OK.
    public static void OkCancel(Dialog d, UnityAction ok, UnityAction cancel = null, string okName = "btOk", string cancelName = "btCancel")
    {
        d.OkButton = Button(okName, d.transform, ok);
        // With no cancel action, EscapeButton is the OK button itself, so Escape and Return do the
        // same thing.
        d.EscapeButton = cancel == null ? d.OkButton : Button(cancelName, d.transform, cancel);
    }

    // A row of buttons, each wired to its method.
    public static void Buttons(Transform parent, params (string name, UnityAction call)[] buttons)
    {
        // Buttons are made in the order given, all under parent.
        foreach (var (name, call) in buttons) Button(name, parent, call);
    }

    public static Toggle Toggle(string name, Transform parent, UnityAction<bool> call = null, ToggleGroup group = null)
    {
        var t = Add<Toggle>(Image(name, parent).gameObject);
        // Assigned even when null, which leaves the toggle out of any group.
        t.group = group;
        if (call != null) UnityEventTools.AddPersistentListener(t.onValueChanged, call);
        return t;
    }

    public static Slider Slider(string name, Transform parent, UnityAction<float> call)
    {
        var s = Add<Slider>(Obj(name, parent));
        if (call != null) UnityEventTools.AddPersistentListener(s.onValueChanged, call);
        return s;
    }

    public static Dialog Dialog(string name, Transform parent)
    {
        var go = Obj(name, parent);
        Add<CanvasGroup>(go);
        var d = Add<Dialog>(go);
        d.Black = Image("Black", go.transform);
        // Black starts with alpha 0, fully transparent.
        d.Black.color = new Color(0, 0, 0, 0);
        // Dialogs are built inactive, so each stays hidden until activated.
        go.SetActive(false);
        return d;
    }

    /// <summary>
    /// The sprite carries only a name and no texture.
    /// </summary>
    public static Sprite Sprite(string name) => new Sprite { name = name };
}
