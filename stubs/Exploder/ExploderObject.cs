// Stand-in for the Exploder asset (not the real asset): Explode hides each object handed to it and
// throws a few box fragments out from the exploder's position. No mesh is cut.
using System.Collections.Generic;
using UnityEngine;

public class ExploderObject : MonoBehaviour
{
    public int TargetFragments = 4;
    public float Force = 5f;
    readonly List<GameObject> m_Targets = new List<GameObject>();

    public void AddMyExploderObj(GameObject obj) { m_Targets.Add(obj); }

    public void Explode()
    {
        foreach (var t in m_Targets)
        {
            if (t == null) continue;
            var p = t.transform.position;
            for (int i = 0; i < TargetFragments; i++)
            {
                var f = new GameObject(t.name + "_fragment");
                f.transform.position = p;
                f.AddComponent<BoxCollider>().size = Vector3.one * 0.2f;
                var dir = (p - transform.position).normalized + Quaternion.Euler(0, 360f * i / TargetFragments, 0) * Vector3.forward;
                f.AddComponent<Rigidbody>().velocity = dir.normalized * Force + Vector3.up * Force * 0.5f;
            }
            t.SetActive(false);
        }
        m_Targets.Clear();
    }
}
