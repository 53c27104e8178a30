// The host's finger (no Unity counterpart: it plays the part of Unity's touch input module and its UI raycast).
// A tap or a hold lands on the topmost thing under the finger: the named object, unless an active cover that the builder
// marks (a blind, a blocker, a popup, a loading overlay) is drawn above it, and then the cover takes it. The Canvas draws
// depth first, later above earlier, and above every world object. The landed-on object gets what Unity's input module
// sends: enter (it and its parents), down (the first of them with a down handler: the pressed object; without one, the
// first with a click handler), the frames of a hold, up (the pressed object), click (the pressed object, if it is still
// the first click handler under the finger), exit. A world object with a 2D collider and no UI handler gets Unity's mouse
// messages instead. Input's mouse button 0 is down for as long as the finger is.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Pointer
{
    // The graphics that cover the screen, marked by the scene's builder.
    public static readonly List<Graphic> covers = new List<Graphic>();

    // A finger tap on go: down and up before the next frame, which sees the mouse button go down and up. Returns the
    // object the finger landed on (go, or the cover drawn above it); null (and nothing delivered) if go is not active.
    public static GameObject Tap(GameObject go)
    {
        return Press(go, null);
    }

    // The finger held on go for that long of the game's time.
    public static GameObject Hold(GameObject go, float seconds)
    {
        return Press(go, () => Engine.Run(seconds));
    }

    static GameObject Press(GameObject go, Action held)
    {
        GameObject target = Raycast(go);
        if (target == null)
            return null;

        bool world = target.GetComponent<Collider2D>() != null && GetEventHandler<IPointerDownHandler>(target) == null && GetEventHandler<IPointerClickHandler>(target) == null;
        PointerEventData data = new PointerEventData(EventSystem.current);
        GameObject pressed = null;
        Input.PressMouse(0);
        EventSystem.pointerOverUI = !world;
        if (world)
        {
            target.SendMessage("OnMouseDown", SendMessageOptions.DontRequireReceiver);
        }
        else
        {
            foreach (GameObject g in Chain(target))
                Execute<IPointerEnterHandler>(g, h => h.OnPointerEnter(data));
            pressed = ExecuteHierarchy<IPointerDownHandler>(target, h => h.OnPointerDown(data)) ?? GetEventHandler<IPointerClickHandler>(target);
        }

        if (held != null)
            held();

        Input.ReleaseMouse(0);
        if (world)
        {
            target.SendMessage("OnMouseUp", SendMessageOptions.DontRequireReceiver);
            if (Raycast(go) == target)
                target.SendMessage("OnMouseUpAsButton", SendMessageOptions.DontRequireReceiver);
        }
        else
        {
            if (pressed != null)
            {
                Execute<IPointerUpHandler>(pressed, h => h.OnPointerUp(data));
                GameObject under = Raycast(go);
                if (under != null && GetEventHandler<IPointerClickHandler>(under) == pressed)
                    Execute<IPointerClickHandler>(pressed, h => h.OnPointerClick(data));
            }
            foreach (GameObject g in Chain(target))
                Execute<IPointerExitHandler>(g, h => h.OnPointerExit(data));
        }
        EventSystem.pointerOverUI = false;
        return target;
    }

    // The object a finger on go lands on: the last active cover drawn after go, or go itself.
    static GameObject Raycast(GameObject go)
    {
        if (go == null || !go.activeInHierarchy)
            return null;
        GameObject top = go;
        List<Transform> order = null;
        int goAt = -1, topAt = -1;
        foreach (Graphic cover in covers)
        {
            if (cover == null || !cover.isActiveAndEnabled)
                continue;
            if (order == null)
            {
                Transform canvas = cover.transform;
                while (canvas.parent != null)
                    canvas = canvas.parent;
                order = new List<Transform>();
                DepthFirst(canvas, order);
                goAt = order.IndexOf(go.transform);
            }
            int at = order.IndexOf(cover.transform);
            if (at > goAt && at > topAt)
            {
                topAt = at;
                top = cover.gameObject;
            }
        }
        return top;
    }

    static void DepthFirst(Transform t, List<Transform> order)
    {
        order.Add(t);
        for (int i = 0; i < t.childCount; i++)
            DepthFirst(t.GetChild(i), order);
    }

    // go, then its parents up to the root.
    private static List<GameObject> Chain(GameObject go)
    {
        List<GameObject> chain = new List<GameObject>();
        for (Transform t = go.transform; t != null; t = t.parent)
            chain.Add(t.gameObject);
        return chain;
    }

    // As Unity's ExecuteEvents: a component takes the event if it implements T and, being a Behaviour, is active and enabled.
    private static List<T> Handlers<T>(GameObject go) where T : class, IEventSystemHandler
    {
        List<T> handlers = new List<T>();
        if (go == null || !go.activeInHierarchy)
            return handlers;
        foreach (Component c in go.GetComponents<Component>())
        {
            T handler = c as T;
            if (handler == null || c == null)
                continue;
            Behaviour b = c as Behaviour;
            if (b != null && !b.isActiveAndEnabled)
                continue;
            handlers.Add(handler);
        }
        return handlers;
    }

    private static bool Execute<T>(GameObject go, Action<T> call) where T : class, IEventSystemHandler
    {
        List<T> handlers = Handlers<T>(go);
        foreach (T handler in handlers)
            call(handler);
        return handlers.Count > 0;
    }

    private static GameObject GetEventHandler<T>(GameObject go) where T : class, IEventSystemHandler
    {
        foreach (GameObject g in Chain(go))
            if (Handlers<T>(g).Count > 0)
                return g;
        return null;
    }

    private static GameObject ExecuteHierarchy<T>(GameObject go, Action<T> call) where T : class, IEventSystemHandler
    {
        foreach (GameObject g in Chain(go))
            if (Execute(g, call))
                return g;
        return null;
    }
}
