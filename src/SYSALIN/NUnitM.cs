using System.Collections.Generic;

namespace SYSALIN
{
    public class NUnitM
    {
        public static NUnitM I;
        public Dictionary<int, NUnitBase> All = new Dictionary<int, NUnitBase>();
        public List<NUnitBase> Alls = new List<NUnitBase>();
        public static void Init()
        {
            I = new NUnitM();
        }
        public static void Dispose()
        {
            I.All.Clear();
            for (int i = 0; i < I.Alls.Count; i++) {
                I.Alls[i].ClearOnWarEnd();
            }
            I.Alls.Clear();
            I = null;
        }
        public static void AddUnit(NUnitBase key)
        {
            // Dictionary.Add throws on a duplicate ID before the list is touched, so both
            // collections stay in step.
            I.All.Add(key.ID, key);
            I.Alls.Add(key);
        }
        public static void RmvUnit(NUnitBase key)
        {
            I.All.Remove(key.ID);
            I.Alls.Remove(key);
        }
        public static NUnitBase GetUnit(int id)
        {
            NUnitBase a;
            if (I.All.TryGetValue(id, out a)) {
                return a;
            }
            return null;
        }
    }
}
