// Stand-in for iTween: hash-driven tweens that run as a component on their target, moved each frame by the engine stand-in's loop.
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// As in iTween, each call adds an iTween component to the target holding the (cleaned, lower-cased) hash; the
/// component waits out its delay, reads its start values, moves them along the ease over its time (or the time
/// its speed gives), loops, and sends its onstart / onupdate / oncomplete callbacks to their targets with
/// SendMessage (or calls them when they are an Action&lt;object&gt;). A new tween of the same type replaces a
/// running one on the same object; Stop removes them.
/// </summary>
public class iTween : MonoBehaviour
{
    public enum EaseType
    {
        easeInQuad, easeOutQuad, easeInOutQuad, easeInCubic, easeOutCubic, easeInOutCubic, easeInQuart, easeOutQuart, easeInOutQuart,
        easeInQuint, easeOutQuint, easeInOutQuint, easeInSine, easeOutSine, easeInOutSine, easeInExpo, easeOutExpo, easeInOutExpo,
        easeInCirc, easeOutCirc, easeInOutCirc, linear, spring, easeInBounce, easeOutBounce, easeInOutBounce, easeInBack, easeOutBack,
        easeInOutBack, easeInElastic, easeOutElastic, easeInOutElastic, punch
    }

    public enum LoopType { none, loop, pingPong }

    // what the inspector shows of a running iTween
    public string id, type, method, _name;
    public EaseType easeType;
    public float time, delay;
    public LoopType loopType;
    public bool isRunning;

    [NonSerialized] Hashtable tweenArguments;
    [NonSerialized] bool useRealTime, isLocal, reverse, loop, disposed, waiting;
    [NonSerialized] float runningTime, percentage, waitLeft;
    [NonSerialized] Space space;
    [NonSerialized] Vector3[] vector3s;
    [NonSerialized] Vector2[] vector2s;
    [NonSerialized] float[] floats;
    [NonSerialized] Color[] colors;
    [NonSerialized] Rect[] rects;
    [NonSerialized] CRSpline path;
    [NonSerialized] Material colorMaterial;

    const float DefaultTime = 1f;
    const EaseType DefaultEase = EaseType.easeOutExpo;

    // ------------------------------------------------------------------ the calls src/ makes

    public static Hashtable Hash(params object[] args)
    {
        var hashTable = new Hashtable(args.Length / 2);
        if (args.Length % 2 != 0)
        {
            Debug.LogError("Tween Error: Hash requires an even number of arguments!");
            return null;
        }
        for (int i = 0; i < args.Length - 1; i += 2) hashTable.Add(args[i], args[i + 1]);
        return hashTable;
    }

    /// <summary>Sets up iTween on the object ahead of its first use (a zero move).</summary>
    public static void Init(GameObject target) => MoveBy(target, Vector3.zero, 0);

    public static void MoveBy(GameObject target, Vector3 amount, float time) => MoveBy(target, Hash("amount", amount, "time", time));

    public static void MoveTo(GameObject target, Hashtable args)
    {
        args = CleanArgs(args);
        if (args["position"] is Transform t) args["position"] = t.position;
        args["type"] = "move"; args["method"] = "to";
        Launch(target, args);
    }

    public static void MoveFrom(GameObject target, Hashtable args)
    {
        args = CleanArgs(args);
        bool local = args.Contains("islocal") && (bool)args["islocal"];
        Vector3 current = local ? target.transform.localPosition : target.transform.position, from = current;
        if (args.Contains("position")) from = args["position"] is Transform t ? t.position : (Vector3)args["position"];
        else
        {
            if (args.Contains("x")) from.x = (float)args["x"];
            if (args.Contains("y")) from.y = (float)args["y"];
            if (args.Contains("z")) from.z = (float)args["z"];
        }
        if (local) target.transform.localPosition = from; else target.transform.position = from;
        args["position"] = current;
        args["type"] = "move"; args["method"] = "to";
        Launch(target, args);
    }

    public static void MoveBy(GameObject target, Hashtable args)
    {
        args = CleanArgs(args);
        args["type"] = "move"; args["method"] = "by";
        Launch(target, args);
    }

    public static void ScaleTo(GameObject target, Hashtable args)
    {
        args = CleanArgs(args);
        if (args["scale"] is Transform t) args["scale"] = t.localScale;
        args["type"] = "scale"; args["method"] = "to";
        Launch(target, args);
    }

    public static void ScaleFrom(GameObject target, Hashtable args)
    {
        args = CleanArgs(args);
        Vector3 current = target.transform.localScale, from = current;
        if (args.Contains("scale")) from = args["scale"] is Transform t ? t.localScale : (Vector3)args["scale"];
        else
        {
            if (args.Contains("x")) from.x = (float)args["x"];
            if (args.Contains("y")) from.y = (float)args["y"];
            if (args.Contains("z")) from.z = (float)args["z"];
        }
        target.transform.localScale = from;
        args["scale"] = current;
        args["type"] = "scale"; args["method"] = "to";
        Launch(target, args);
    }

    public static void RotateTo(GameObject target, Hashtable args)
    {
        args = CleanArgs(args);
        if (args["rotation"] is Transform t) args["rotation"] = t.eulerAngles;
        args["type"] = "rotate"; args["method"] = "to";
        Launch(target, args);
    }

    /// <summary>Turns the object by the given amounts, counted in whole turns (1 = 360 degrees), in its space.</summary>
    public static void RotateBy(GameObject target, Hashtable args)
    {
        args = CleanArgs(args);
        args["type"] = "rotate"; args["method"] = "by";
        Launch(target, args);
    }

    /// <summary>Fades the alpha of the object's renderer material (and its children's, unless includechildren is false).</summary>
    public static void FadeTo(GameObject target, Hashtable args)
    {
        args = CleanArgs(args);
        if (args.Contains("amount")) args["a"] = args["amount"];
        else if (args.Contains("alpha")) args["a"] = args["alpha"];
        ColorTo(target, args);
    }

    public static void FadeFrom(GameObject target, Hashtable args)
    {
        args = CleanArgs(args);
        if (args.Contains("amount")) args["a"] = args["amount"];
        else if (args.Contains("alpha")) args["a"] = args["alpha"];
        ColorFrom(target, args);
    }

    static void ColorTo(GameObject target, Hashtable args)
    {
        args = CleanArgs(args);
        if (!args.Contains("includechildren") || (bool)args["includechildren"])
            foreach (Transform child in target.transform)
            {
                var copy = (Hashtable)args.Clone();
                copy["ischild"] = true;
                ColorTo(child.gameObject, copy);
            }
        if (!args.Contains("easetype")) args["easetype"] = EaseType.linear;
        args["type"] = "color"; args["method"] = "to";
        Launch(target, args);
    }

    static void ColorFrom(GameObject target, Hashtable args)
    {
        args = CleanArgs(args);
        if (!args.Contains("includechildren") || (bool)args["includechildren"])
            foreach (Transform child in target.transform)
            {
                var copy = (Hashtable)args.Clone();
                copy["ischild"] = true;
                ColorFrom(child.gameObject, copy);
            }
        if (!args.Contains("easetype")) args["easetype"] = EaseType.linear;
        var material = MaterialOf(target);
        Color current = material != null ? material.color : Color.white, from = current;
        if (args.Contains("color")) from = (Color)args["color"];
        else
        {
            if (args.Contains("r")) from.r = (float)args["r"];
            if (args.Contains("g")) from.g = (float)args["g"];
            if (args.Contains("b")) from.b = (float)args["b"];
            if (args.Contains("a")) from.a = (float)args["a"];
        }
        args.Remove("a"); args.Remove("amount"); args.Remove("alpha");
        if (material != null) material.color = from;
        args["color"] = current;
        args["type"] = "color"; args["method"] = "to";
        Launch(target, args);
    }

    /// <summary>Moves a float, Vector2, Vector3, Color or Rect from "from" to "to", handing each value to "onupdate".</summary>
    public static void ValueTo(GameObject target, Hashtable args)
    {
        args = CleanArgs(args);
        if (!args.Contains("onupdate") || !args.Contains("from") || !args.Contains("to"))
        {
            Debug.LogError("iTween Error: ValueTo() requires an 'onupdate' callback function and a 'from' and 'to' property.  The supplied 'onupdate' callback must accept a single argument that is the same type as the supplied 'from' and 'to' properties!");
            return;
        }
        args["type"] = "value";
        switch (args["from"])
        {
            case Vector2 _: args["method"] = "vector2"; break;
            case Vector3 _: args["method"] = "vector3"; break;
            case Rect _: args["method"] = "rect"; break;
            case float _: args["method"] = "float"; break;
            case Color _: args["method"] = "color"; break;
            default:
                Debug.LogError("iTween Error: ValueTo() only works with interpolating Vector3s, Vector2s, floats, ints, Rects and Colors!");
                return;
        }
        if (!args.Contains("easetype")) args["easetype"] = EaseType.linear;
        Launch(target, args);
    }

    public static void PunchScale(GameObject target, Hashtable args)
    {
        args = CleanArgs(args);
        args["type"] = "punch"; args["method"] = "scale"; args["easetype"] = EaseType.punch;
        Launch(target, args);
    }

    public static void ShakePosition(GameObject target, Hashtable args)
    {
        args = CleanArgs(args);
        args["type"] = "shake"; args["method"] = "position";
        Launch(target, args);
    }

    public static void ShakeScale(GameObject target, Hashtable args)
    {
        args = CleanArgs(args);
        args["type"] = "shake"; args["method"] = "scale";
        Launch(target, args);
    }

    /// <summary>Stops and removes every iTween on the object.</summary>
    public static void Stop(GameObject target)
    {
        foreach (var item in target.GetComponents<iTween>()) item.Dispose();
    }

    // ------------------------------------------------------------------ launching

    static int nextId;

    static void Launch(GameObject target, Hashtable args)
    {
        if (!args.Contains("id")) args["id"] = "iTween" + (++nextId);
        if (!args.Contains("target")) args["target"] = target;
        var tween = target.AddComponent<iTween>();
        tween.tweenArguments = args;
        tween.RetrieveArgs();
    }

    /// <summary>ints and doubles become floats, keys lower case.</summary>
    static Hashtable CleanArgs(Hashtable args)
    {
        var clean = new Hashtable(args.Count);
        foreach (DictionaryEntry e in args)
        {
            object v = e.Value;
            if (v is int i) v = (float)i;
            else if (v is double d) v = (float)d;
            clean[e.Key.ToString().ToLowerInvariant()] = v;
        }
        return clean;
    }

    void RetrieveArgs()
    {
        var a = tweenArguments;
        id = (string)a["id"];
        type = (string)a["type"];
        _name = a["name"] as string;
        method = (string)a["method"];
        time = a.Contains("time") ? Convert.ToSingle(a["time"]) : DefaultTime;
        delay = a.Contains("delay") ? Convert.ToSingle(a["delay"]) : 0f;
        loopType = LoopType.none;
        if (a.Contains("looptype"))
        {
            if (a["looptype"] is LoopType lt) loopType = lt;
            else if (!Enum.TryParse(a["looptype"].ToString(), true, out loopType)) { Debug.LogWarning("iTween: Unsupported loopType supplied! Default will be used."); loopType = LoopType.none; }
        }
        easeType = DefaultEase;
        if (a.Contains("easetype"))
        {
            if (a["easetype"] is EaseType et) easeType = et;
            else if (!Enum.TryParse(a["easetype"].ToString(), true, out easeType)) { Debug.LogWarning("iTween: Unsupported easeType supplied! Default will be used."); easeType = DefaultEase; }
        }
        space = a.Contains("space") ? (Space)a["space"] : Space.Self;
        isLocal = a.Contains("islocal") && (bool)a["islocal"];
        useRealTime = a.Contains("ignoretimescale") && (bool)a["ignoretimescale"];
        waiting = true;
        waitLeft = delay;
    }

    float DeltaTime => useRealTime ? Time.unscaledDeltaTime : Time.deltaTime;

    // ------------------------------------------------------------------ the frame

    void Update()
    {
        // Every tween here steps in Update and sets the Transform directly, even on an object with
        // a Rigidbody; iTween steps such tweens in FixedUpdate and moves them through the
        // Rigidbody.
        if (disposed) return;
        if (tweenArguments == null) { Destroy(this); disposed = true; return; }   // a copy made by Instantiate
        if (waiting)
        {
            if (waitLeft > 0) { waitLeft -= DeltaTime; if (waitLeft > 0) return; }
            waiting = false;
            TweenStart();
            if (disposed) return;
        }
        if (!isRunning) return;
        if (!reverse) { if (percentage < 1f) TweenUpdate(); else TweenComplete(); }
        else { if (percentage > 0) TweenUpdate(); else TweenComplete(); }
    }

    void TweenStart()
    {
        CallBack("onstart");
        if (!loop)
        {
            ConflictCheck();
            if (disposed) return;
            GenerateTargets();
        }
        isRunning = true;
    }

    void TweenUpdate()
    {
        Apply();
        CallBack("onupdate");
        runningTime += DeltaTime;
        percentage = reverse ? 1 - runningTime / time : runningTime / time;
    }

    void TweenComplete()
    {
        isRunning = false;
        percentage = percentage > 0.5f ? 1f : 0f;
        Apply();
        if (type == "value") CallBack("onupdate");
        if (loopType == LoopType.none) Dispose(); else TweenLoop();
        CallBack("oncomplete");
    }

    void TweenLoop()
    {
        if (loopType == LoopType.loop)
        {
            percentage = 0; runningTime = 0;
            Apply();
        }
        else if (loopType == LoopType.pingPong)
        {
            reverse = !reverse; runningTime = 0;
        }
        loop = true;
        waiting = true;
        waitLeft = delay;
    }

    void Dispose()
    {
        if (disposed) return;
        disposed = true;
        isRunning = false;
        Destroy(this);
    }

    /// <summary>A running tween of the same type on this object gives way to the new one, unless both are identical.</summary>
    void ConflictCheck()
    {
        foreach (var item in GetComponents<iTween>())
        {
            if (item == this || item.disposed) continue;
            if (item.type == "value") return;
            if (!item.isRunning || item.type != type) continue;
            if (item.method != method) return;
            if (item.tweenArguments.Count != tweenArguments.Count) { item.Dispose(); return; }
            foreach (DictionaryEntry prop in tweenArguments)
            {
                if (!item.tweenArguments.Contains(prop.Key)) { item.Dispose(); return; }
                if (!Equals(item.tweenArguments[prop.Key], tweenArguments[prop.Key]) && (string)prop.Key != "id") { item.Dispose(); return; }
            }
            Dispose();
        }
    }

    void CallBack(string callbackType)
    {
        if (!tweenArguments.Contains(callbackType) || tweenArguments.Contains("ischild")) return;
        var target = tweenArguments.Contains(callbackType + "target") ? tweenArguments[callbackType + "target"] : gameObject;
        var go = target as GameObject ?? (target as Component)?.gameObject;
        object param = tweenArguments[callbackType + "params"];
        var cb = tweenArguments[callbackType];
        if (cb is string name)
        {
            if (go == null) { Debug.LogError("iTween Error: the " + callbackType + "target is null"); return; }
            go.SendMessage(name, param, SendMessageOptions.DontRequireReceiver);
        }
        else if (cb is Action<object> action) action(param);
        else
        {
            Debug.LogError("iTween Error: Callback method references must be passed as a String!");
            Destroy(this);
        }
    }

    // ------------------------------------------------------------------ start values

    void GenerateTargets()
    {
        var a = tweenArguments;
        var tr = transform;
        switch (type)
        {
            case "value":
                switch (method)
                {
                    case "float": floats = new[] { Convert.ToSingle(a["from"]), Convert.ToSingle(a["to"]), 0f }; break;
                    case "vector2": vector2s = new[] { (Vector2)a["from"], (Vector2)a["to"], Vector2.zero }; break;
                    case "vector3": vector3s = new[] { (Vector3)a["from"], (Vector3)a["to"], Vector3.zero }; break;
                    case "color": colors = new[] { (Color)a["from"], (Color)a["to"], Color.white }; break;
                    case "rect": rects = new[] { (Rect)a["from"], (Rect)a["to"], new Rect() }; break;
                }
                break;

            case "color":
            {
                // Only the renderer's material property is read and faded here; iTween also
                // colours every material on the renderer and a Light on the object, which this
                // stub leaves alone.
                colorMaterial = MaterialOf(gameObject);
                Color from = colorMaterial != null ? colorMaterial.color : Color.white, to = from;
                if (a.Contains("color")) to = (Color)a["color"];
                else
                {
                    if (a.Contains("r")) to.r = (float)a["r"];
                    if (a.Contains("g")) to.g = (float)a["g"];
                    if (a.Contains("b")) to.b = (float)a["b"];
                    if (a.Contains("a")) to.a = (float)a["a"];
                }
                if (a.Contains("amount")) to.a = (float)a["amount"];
                else if (a.Contains("alpha")) to.a = (float)a["alpha"];
                colors = new[] { from, to, from };
                break;
            }

            case "move":
                if (method == "by")
                {
                    // [0] from, [1] to, [2] eased, [3] previous (moves go through Translate, so Space applies)
                    vector3s = new Vector3[4];
                    vector3s[0] = vector3s[1] = vector3s[3] = tr.position;
                    if (a.Contains("amount")) vector3s[1] = vector3s[0] + (Vector3)a["amount"];
                    else
                    {
                        if (a.Contains("x")) vector3s[1].x = vector3s[0].x + (float)a["x"];
                        if (a.Contains("y")) vector3s[1].y = vector3s[0].y + (float)a["y"];
                        if (a.Contains("z")) vector3s[1].z = vector3s[0].z + (float)a["z"];
                    }
                    SpeedToTime(Vector3.Distance(vector3s[0], vector3s[1]));
                }
                else if (a.Contains("path")) GeneratePathTargets();
                else
                {
                    vector3s = new Vector3[3];
                    vector3s[0] = vector3s[1] = isLocal ? tr.localPosition : tr.position;
                    if (a.Contains("position")) vector3s[1] = (Vector3)a["position"];
                    else
                    {
                        if (a.Contains("x")) vector3s[1].x = (float)a["x"];
                        if (a.Contains("y")) vector3s[1].y = (float)a["y"];
                        if (a.Contains("z")) vector3s[1].z = (float)a["z"];
                    }
                    SpeedToTime(Vector3.Distance(vector3s[0], vector3s[1]));
                }
                break;

            case "scale":
                vector3s = new Vector3[3];
                vector3s[0] = vector3s[1] = tr.localScale;
                if (a.Contains("scale")) vector3s[1] = (Vector3)a["scale"];
                else
                {
                    if (a.Contains("x")) vector3s[1].x = (float)a["x"];
                    if (a.Contains("y")) vector3s[1].y = (float)a["y"];
                    if (a.Contains("z")) vector3s[1].z = (float)a["z"];
                }
                SpeedToTime(Vector3.Distance(vector3s[0], vector3s[1]));
                break;

            case "rotate":
                if (method == "by")
                {
                    // [0] from, [1] to, [2] eased, [3] previous (turns go through Rotate, so Space applies)
                    vector3s = new Vector3[4];
                    if (a.Contains("amount")) vector3s[1] = (Vector3)a["amount"] * 360;
                    else
                    {
                        if (a.Contains("x")) vector3s[1].x = (float)a["x"] * 360;
                        if (a.Contains("y")) vector3s[1].y = (float)a["y"] * 360;
                        if (a.Contains("z")) vector3s[1].z = (float)a["z"] * 360;
                    }
                    SpeedToTime(Vector3.Distance(vector3s[0], vector3s[1]));
                    break;
                }
                vector3s = new Vector3[3];
                vector3s[0] = vector3s[1] = isLocal ? tr.localEulerAngles : tr.eulerAngles;
                if (a.Contains("rotation")) vector3s[1] = (Vector3)a["rotation"];
                else
                {
                    if (a.Contains("x")) vector3s[1].x = (float)a["x"];
                    if (a.Contains("y")) vector3s[1].y = (float)a["y"];
                    if (a.Contains("z")) vector3s[1].z = (float)a["z"];
                }
                // the shortest way round
                vector3s[1] = new Vector3(Clerp(vector3s[0].x, vector3s[1].x, 1), Clerp(vector3s[0].y, vector3s[1].y, 1), Clerp(vector3s[0].z, vector3s[1].z, 1));
                SpeedToTime(Vector3.Distance(vector3s[0], vector3s[1]));
                break;

            case "punch":
            case "shake":
                // [0] rest value, [1] amount, [2] current offset
                vector3s = new Vector3[3];
                if (method == "scale") vector3s[0] = tr.localScale;
                else vector3s[0] = isLocal ? tr.localPosition : tr.position;
                if (a.Contains("amount")) vector3s[1] = (Vector3)a["amount"];
                else
                {
                    if (a.Contains("x")) vector3s[1].x = (float)a["x"];
                    if (a.Contains("y")) vector3s[1].y = (float)a["y"];
                    if (a.Contains("z")) vector3s[1].z = (float)a["z"];
                }
                break;
        }
    }

    void SpeedToTime(float distance)
    {
        if (tweenArguments.Contains("speed")) time = Math.Abs(distance / Convert.ToSingle(tweenArguments["speed"]));
    }

    void GeneratePathTargets()
    {
        Vector3[] supplied;
        if (tweenArguments["path"] is Vector3[] v) { supplied = new Vector3[v.Length]; Array.Copy(v, supplied, v.Length); }
        else
        {
            var ts = (Transform[])tweenArguments["path"];
            supplied = new Vector3[ts.Length];
            for (int i = 0; i < ts.Length; i++) supplied[i] = isLocal ? ts[i].localPosition : ts[i].position;
        }
        Vector3 current = isLocal ? transform.localPosition : transform.position;
        bool plotStart = current != supplied[0] && (!tweenArguments.Contains("movetopath") || (bool)tweenArguments["movetopath"]);
        int offset = plotStart ? 3 : 2;
        var pts = new Vector3[supplied.Length + offset];
        if (plotStart) { pts[1] = current; offset = 2; } else offset = 1;
        Array.Copy(supplied, 0, pts, offset, supplied.Length);
        // end control points
        pts[0] = pts[1] + (pts[1] - pts[2]);
        pts[pts.Length - 1] = pts[pts.Length - 2] + (pts[pts.Length - 2] - pts[pts.Length - 3]);
        // a closed path runs on as a continuous loop
        if (pts[1] == pts[pts.Length - 2])
        {
            pts[0] = pts[pts.Length - 3];
            pts[pts.Length - 1] = pts[2];
        }
        path = new CRSpline(pts);
        if (tweenArguments.Contains("speed")) SpeedToTime(path.Length(supplied.Length * 20));
    }

    static Material MaterialOf(GameObject go)
    {
        var r = go.GetComponent<Renderer>();
        return r != null ? r.material : null;
    }

    // ------------------------------------------------------------------ applying

    float Ease(float start, float end, float value) => start + (end - start) * EaseValue(easeType, value);

    void Apply()
    {
        var tr = transform;
        switch (type)
        {
            case "value": ApplyValue(); break;
            case "color":
                colors[2] = new Color(Ease(colors[0].r, colors[1].r, percentage), Ease(colors[0].g, colors[1].g, percentage), Ease(colors[0].b, colors[1].b, percentage), Ease(colors[0].a, colors[1].a, percentage));
                if (colorMaterial != null) colorMaterial.color = colors[2];
                break;
            case "move":
                if (method == "by")
                {
                    vector3s[2] = EaseVector(vector3s[0], vector3s[1]);
                    tr.Translate(vector3s[2] - vector3s[3], space);
                    vector3s[3] = vector3s[2];
                }
                else if (path != null)
                {
                    // Only the position follows the path in this stub, because the orienttopath
                    // argument is ignored; iTween also turns the object along the path when that
                    // argument is true.
                    var p = path.Interp(Mathf.Clamp(EaseValue(easeType, percentage), 0, 1));
                    if (isLocal) tr.localPosition = p; else tr.position = p;
                }
                else
                {
                    vector3s[2] = EaseVector(vector3s[0], vector3s[1]);
                    if (isLocal) tr.localPosition = vector3s[2]; else tr.position = vector3s[2];
                }
                break;
            case "scale":
                tr.localScale = EaseVector(vector3s[0], vector3s[1]);
                break;
            case "rotate":
                vector3s[2] = EaseVector(vector3s[0], vector3s[1]);
                if (method == "by")
                {
                    tr.Rotate(vector3s[2] - vector3s[3], space);
                    vector3s[3] = vector3s[2];
                }
                else if (isLocal) tr.localRotation = Quaternion.Euler(vector3s[2]); else tr.rotation = Quaternion.Euler(vector3s[2]);
                break;
            case "punch":
                vector3s[2] = new Vector3(PunchAxis(vector3s[1].x), PunchAxis(vector3s[1].y), PunchAxis(vector3s[1].z));
                tr.localScale = vector3s[0] + vector3s[2];
                break;
            case "shake":
            {
                float left = 1 - percentage;
                if (method == "scale")
                {
                    if (percentage == 0) tr.localScale = vector3s[1];
                    tr.localScale = vector3s[0];
                }
                else
                {
                    if (percentage == 0) tr.Translate(vector3s[1], space);
                    if (isLocal) tr.localPosition = vector3s[0]; else tr.position = vector3s[0];
                }
                vector3s[2] = new Vector3(UnityEngine.Random.Range(-vector3s[1].x * left, vector3s[1].x * left),
                                          UnityEngine.Random.Range(-vector3s[1].y * left, vector3s[1].y * left),
                                          UnityEngine.Random.Range(-vector3s[1].z * left, vector3s[1].z * left));
                if (method == "scale") tr.localScale += vector3s[2];
                else if (isLocal) tr.localPosition += vector3s[2];
                else tr.position += vector3s[2];
                break;
            }
        }
    }

    Vector3 EaseVector(Vector3 from, Vector3 to)
        => new Vector3(Ease(from.x, to.x, percentage), Ease(from.y, to.y, percentage), Ease(from.z, to.z, percentage));

    void ApplyValue()
    {
        object value = null;
        switch (method)
        {
            case "float": floats[2] = Ease(floats[0], floats[1], percentage); value = floats[2]; break;
            case "vector2": vector2s[2] = new Vector2(Ease(vector2s[0].x, vector2s[1].x, percentage), Ease(vector2s[0].y, vector2s[1].y, percentage)); value = vector2s[2]; break;
            case "vector3": vector3s[2] = EaseVector(vector3s[0], vector3s[1]); value = vector3s[2]; break;
            case "color": colors[2] = new Color(Ease(colors[0].r, colors[1].r, percentage), Ease(colors[0].g, colors[1].g, percentage), Ease(colors[0].b, colors[1].b, percentage), Ease(colors[0].a, colors[1].a, percentage)); value = colors[2]; break;
            case "rect": rects[2] = new Rect(Ease(rects[0].x, rects[1].x, percentage), Ease(rects[0].y, rects[1].y, percentage), Ease(rects[0].width, rects[1].width, percentage), Ease(rects[0].height, rects[1].height, percentage)); value = rects[2]; break;
        }
        tweenArguments["onupdateparams"] = value;
    }

    float PunchAxis(float amount)
    {
        if (amount > 0) return Punch(amount, percentage);
        if (amount < 0) return -Punch(Math.Abs(amount), percentage);
        return 0;
    }

    static float Punch(float amplitude, float value)
    {
        if (value == 0 || value == 1) return 0;
        const float period = 0.3f;
        float s = period / (2 * Mathf.PI) * Mathf.Asin(0);
        return amplitude * Mathf.Pow(2, -10 * value) * Mathf.Sin((value - s) * (2 * Mathf.PI) / period);
    }

    /// <summary>An angle step from start toward end, the short way round.</summary>
    static float Clerp(float start, float end, float value)
    {
        const float min = 0, max = 360, half = (max - min) * 0.5f;
        if (end - start < -half) return start + (max - start + end) * value;
        if (end - start > half) return start - (max - end + start) * value;
        return start + (end - start) * value;
    }

    /// <summary>The ease equations (0..1 to 0..1).</summary>
    static float EaseValue(EaseType e, float t)
    {
        switch (e)
        {
            case EaseType.linear: return t;
            case EaseType.spring:
                t = Mathf.Clamp01(t);
                return (Mathf.Sin(t * Mathf.PI * (0.2f + 2.5f * t * t * t)) * Mathf.Pow(1f - t, 2.2f) + t) * (1f + 1.2f * (1f - t));
            case EaseType.easeInQuad: return t * t;
            case EaseType.easeOutQuad: return -t * (t - 2);
            case EaseType.easeInOutQuad: { float u = t * 2; if (u < 1) return 0.5f * u * u; u--; return -0.5f * (u * (u - 2) - 1); }
            case EaseType.easeInCubic: return t * t * t;
            case EaseType.easeOutCubic: { float u = t - 1; return u * u * u + 1; }
            case EaseType.easeInOutCubic: { float u = t * 2; if (u < 1) return 0.5f * u * u * u; u -= 2; return 0.5f * (u * u * u + 2); }
            case EaseType.easeInQuart: return t * t * t * t;
            case EaseType.easeOutQuart: { float u = t - 1; return -(u * u * u * u - 1); }
            case EaseType.easeInOutQuart: { float u = t * 2; if (u < 1) return 0.5f * u * u * u * u; u -= 2; return -0.5f * (u * u * u * u - 2); }
            case EaseType.easeInQuint: return t * t * t * t * t;
            case EaseType.easeOutQuint: { float u = t - 1; return u * u * u * u * u + 1; }
            case EaseType.easeInOutQuint: { float u = t * 2; if (u < 1) return 0.5f * u * u * u * u * u; u -= 2; return 0.5f * (u * u * u * u * u + 2); }
            case EaseType.easeInSine: return -Mathf.Cos(t * (Mathf.PI * 0.5f)) + 1;
            case EaseType.easeOutSine: return Mathf.Sin(t * (Mathf.PI * 0.5f));
            case EaseType.easeInOutSine: return -0.5f * (Mathf.Cos(Mathf.PI * t) - 1);
            case EaseType.easeInExpo: return Mathf.Pow(2, 10 * (t - 1));
            case EaseType.easeOutExpo: return -Mathf.Pow(2, -10 * t) + 1;
            case EaseType.easeInOutExpo: { float u = t * 2; if (u < 1) return 0.5f * Mathf.Pow(2, 10 * (u - 1)); u--; return 0.5f * (-Mathf.Pow(2, -10 * u) + 2); }
            case EaseType.easeInCirc: return -(Mathf.Sqrt(1 - t * t) - 1);
            case EaseType.easeOutCirc: { float u = t - 1; return Mathf.Sqrt(1 - u * u); }
            case EaseType.easeInOutCirc: { float u = t * 2; if (u < 1) return -0.5f * (Mathf.Sqrt(1 - u * u) - 1); u -= 2; return 0.5f * (Mathf.Sqrt(1 - u * u) + 1); }
            case EaseType.easeInBounce: return 1 - BounceOut(1 - t);
            case EaseType.easeOutBounce: return BounceOut(t);
            case EaseType.easeInOutBounce: return t < 0.5f ? (1 - BounceOut(1 - t * 2)) * 0.5f : BounceOut(t * 2 - 1) * 0.5f + 0.5f;
            case EaseType.easeInBack: { const float s = 1.70158f; return t * t * ((s + 1) * t - s); }
            case EaseType.easeOutBack: { const float s = 1.70158f; float u = t - 1; return u * u * ((s + 1) * u + s) + 1; }
            case EaseType.easeInOutBack:
            {
                float s = 1.70158f * 1.525f, u = t * 2;
                if (u < 1) return 0.5f * (u * u * ((s + 1) * u - s));
                u -= 2; return 0.5f * (u * u * ((s + 1) * u + s) + 2);
            }
            case EaseType.easeInElastic:
                if (t == 0 || t == 1) return t;
                return -(Mathf.Pow(2, 10 * (t - 1)) * Mathf.Sin((t - 1 - 0.075f) * (2 * Mathf.PI) / 0.3f));
            case EaseType.easeOutElastic:
                if (t == 0 || t == 1) return t;
                return Mathf.Pow(2, -10 * t) * Mathf.Sin((t - 0.075f) * (2 * Mathf.PI) / 0.3f) + 1;
            case EaseType.easeInOutElastic:
            {
                if (t == 0 || t == 1) return t;
                const float p = 0.3f * 1.5f; float s = p / 4, u = t * 2 - 1;
                if (u < 0) return -0.5f * (Mathf.Pow(2, 10 * u) * Mathf.Sin((u - s) * (2 * Mathf.PI) / p));
                return Mathf.Pow(2, -10 * u) * Mathf.Sin((u - s) * (2 * Mathf.PI) / p) * 0.5f + 1;
            }
            case EaseType.punch: return Punch(1, t);
            default: return t;
        }
    }

    static float BounceOut(float t)
    {
        if (t < 1 / 2.75f) return 7.5625f * t * t;
        if (t < 2 / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + .75f; }
        if (t < 2.5 / 2.75) { t -= 2.25f / 2.75f; return 7.5625f * t * t + .9375f; }
        t -= 2.625f / 2.75f; return 7.5625f * t * t + .984375f;
    }

    /// <summary>A Catmull-Rom spline through the points (the first and last are control points).</summary>
    class CRSpline
    {
        readonly Vector3[] pts;
        public CRSpline(Vector3[] pts) { this.pts = pts; }

        public Vector3 Interp(float t)
        {
            int numSections = pts.Length - 3;
            int currPt = Mathf.Min(Mathf.FloorToInt(t * numSections), numSections - 1);
            float u = t * numSections - currPt;
            Vector3 a = pts[currPt], b = pts[currPt + 1], c = pts[currPt + 2], d = pts[currPt + 3];
            return .5f * ((-a + 3f * b - 3f * c + d) * (u * u * u) + (2f * a - 5f * b + 4f * c - d) * (u * u) + (-a + c) * u + 2f * b);
        }

        public float Length(int steps)
        {
            float length = 0;
            Vector3 prev = Interp(0);
            for (int i = 1; i <= steps; i++) { var cur = Interp((float)i / steps); length += Vector3.Distance(prev, cur); prev = cur; }
            return length;
        }
    }
}
