// Stand-in for the iTween plug-in: ScaleTo, MoveBy and RotateBy change the target's transform linearly over
// "time" (after "delay"), then send "oncomplete" to "oncompletetarget". Only a rotation may loop. Not iTween.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType { linear }
    public enum LoopType { loop }

    Hashtable args;
    char kind;
    float startAt;
    bool begun;
    Vector3 from, to;

    public static Hashtable Hash(params object[] args)
    {
        Hashtable table = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2) table[args[i].ToString().ToLower()] = args[i + 1];
        return table;
    }

    public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, args, 's'); }
    public static void MoveBy(GameObject target, Hashtable args) { Launch(target, args, 'm'); }
    public static void RotateBy(GameObject target, Hashtable args) { Launch(target, args, 'r'); }

    static void Launch(GameObject target, Hashtable args, char kind)
    {
        iTween tween = target.AddComponent<iTween>();
        tween.args = args;
        tween.kind = kind;
        tween.startAt = Time.time + Number("delay", args, 0);
    }

    static float Number(string key, Hashtable args, float fallback)
    {
        return args.ContainsKey(key) ? Convert.ToSingle(args[key]) : fallback;
    }

    Vector3 Current
    {
        get { return kind == 's' ? transform.localScale : kind == 'm' ? transform.localPosition : transform.localEulerAngles; }
        set { if (kind == 's') transform.localScale = value; else if (kind == 'm') transform.localPosition = value; else transform.localEulerAngles = value; }
    }

    void Update()
    {
        if (Time.time < startAt) return;
        if (!begun)
        {
            begun = true;
            from = Current;
            float unit = kind == 'r' ? 360f : 1f;
            to = kind == 's'
                ? new Vector3(Number("x", args, from.x), Number("y", args, from.y), Number("z", args, from.z))
                : from + new Vector3(Number("x", args, 0), Number("y", args, 0), Number("z", args, 0)) * unit;
        }
        float time = Number("time", args, 1);
        // The easetype argument is ignored and motion is linear here, while iTween eases, with
        // easeOutExpo by default.
        float done = time <= 0 ? 1 : Mathf.Clamp01((Time.time - startAt) / time);
        Current = from + (to - from) * done;
        if (done < 1) return;
        // Only a rotation loops here; iTween lets any tween loop.
        if (kind == 'r' && Equals(args["looptype"], LoopType.loop))
        {
            startAt = Time.time;
            begun = false;
            return;
        }
        Destroy(this);
        if (args.ContainsKey("oncomplete"))
        {
            GameObject target = args["oncompletetarget"] as GameObject ?? gameObject;
            target.SendMessage((string)args["oncomplete"]);
        }
    }
}
