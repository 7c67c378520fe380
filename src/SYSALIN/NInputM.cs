/*
 * Static registry of NInput sets. Update runs each registered set's Update in registration order.
 * Rmv removes only the first set whose ID is the same reference and reports whether one was found.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SYSALIN
{
    public class NInputM
    {
        public static List<NInput> _data = new List<NInput>();

        public void Clear()
        {
            _data.Clear();
        }

        static int _ix;
        public static void Update()
        {
            _ix = 0; while (_ix < _data.Count)
            {
                _data[_ix].Update();
                _ix++;
            }
        }


        public static void Add(NInput c)
        {
            _data.Add(c);
        }

        public static bool Rmv(object id)
        {
            for (int i = 0; i < _data.Count; i++)
            {
                if (_data[i].ID == id)
                {
                    _data.RemoveAt(i);
                    return true;
                }
            }
            return false;
        }
    }
}
