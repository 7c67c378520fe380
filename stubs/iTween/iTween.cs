// Stand-in for the iTween library (not the real library): MoveTo with x, y, z, time and easeType,
// and Stop. Only easeOutSine and linear easing are written; other ease types move linearly.
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType { linear, easeOutSine }

    Vector3 m_From, m_To;
    float m_Time, m_Duration;
    EaseType m_Ease;

    public static void MoveTo(GameObject target, Hashtable args)
    {
        var t = target.AddComponent<iTween>();
        var p = target.transform.position;
        t.m_From = p;
        t.m_To = new Vector3(Get(args, "x", p.x), Get(args, "y", p.y), Get(args, "z", p.z));
        t.m_Duration = Get(args, "time", 1f);
        t.m_Ease = args.ContainsKey("easeType") ? (EaseType)args["easeType"] : EaseType.linear;
    }

    static float Get(Hashtable h, string key, float def) { return h.ContainsKey(key) ? System.Convert.ToSingle(h[key]) : def; }

    public static void Stop(GameObject target)
    {
        foreach (var t in target.GetComponents<iTween>()) DestroyImmediate(t);
    }

    void Update()
    {
        m_Time += Time.deltaTime;
        float k = m_Duration <= 0 ? 1 : Mathf.Clamp01(m_Time / m_Duration);
        if (m_Ease == EaseType.easeOutSine) k = Mathf.Sin(k * Mathf.PI / 2);
        transform.position = Vector3.LerpUnclamped(m_From, m_To, k);
        if (m_Time >= m_Duration) Destroy(this);
    }
}
