/*
 * Static entry to one ExploderObject instance. Run moves it to pos, adds the given GameObject and
 * triggers the explosion, and does nothing when no instance exists.
 */
using UnityEngine;

namespace SYSALIN
{
    public class NExploder : ExploderObject
    {
        static NExploder I = null;
        Transform _t;
        void Awake()
        {
            I = this;
            _t = this.transform;
        }
        void OnDestroy()
        {
            I = null;
        }
        public static void Run(GameObject d, Vector3 pos)
        {
            if (I == null)
                return;
            I._t.position = pos;
            I.AddMyExploderObj(d);
            I.Explode();
        }
    }
}
