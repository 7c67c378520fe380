using System.Collections.Generic;
using UnityEngine;

namespace SYSALIN
{
    public class NInput
    {
        static NInput _i;
        public static NInput I
        {
            get
            {
                if (_i == null)
                {
                    _i = new NInput(null);
                    NInputM.Add(_i);
                }
                return _i;
            }
        }

        public object ID;

        public NInput(object id)
        {
            ID = id;
        }

        public List<NInputItem> _data = new List<NInputItem>();

        public void Clear()
        {
            _data.Clear();
        }

        int _ix;
        public void Update()
        {
            _ix = 0; while (_ix < _data.Count)
            {
                if (_data[_ix].Update())
                {
                    break;
                }
                _ix++;
            }
        }

        public void Add(object owner,string key, NInputType type, System.Action fn)
        {
            var a = new NInputItem();
            a._owner = owner;
            a._key = key;
            a._type = type;
            a._fn = fn;
            _data.Add(a);
        }

        /// <summary>
        /// Removes only the first binding for the owner, unlike the Rmv overloads, which remove
        /// every match.
        /// </summary>
        public void RmvOne(object owner)
        {
            for (int i = 0; i < _data.Count; i++)
            {
                var a = _data[i];
                if (a._owner == owner)
                {
                    _data.RemoveAt(i);
                    break;
                }
            }
        }

        public void Rmv(object owner)
        {
            for (int i = 0; i < _data.Count; i++)
            {
                var a = _data[i];
                if (a._owner == owner)
                {
                    _data.RemoveAt(i);
                    // Steps back so the item shifted into slot i is checked too; without this,
                    // adjacent matches would be skipped.
                    i--;
                }
            }
        }

        public void Rmv(object owner,string key)
        {
            for (int i = 0; i < _data.Count; i++)
            {
                var a = _data[i];
                if (a._owner == owner && a._key == key)
                {
                    _data.RemoveAt(i);
                    i--;
                }
            }
        }

        public void Rmv(object owner, string key,SYSALIN.NInputType type)
        {
            for (int i = 0; i < _data.Count; i++)
            {
                var a = _data[i];
                if (a._owner == owner && a._key == key && a._type == type)
                {
                    _data.RemoveAt(i);
                    i--;
                }
            }
        }

        /// <summary>
        /// Callbacks are compared with delegate equality, so the same method on the same target
        /// matches even through a different delegate instance.
        /// </summary>
        public void Rmv(object owner, string key,SYSALIN.NInputType type,System.Action fn)
        {
            for (int i = 0; i < _data.Count; i++)
            {
                var a = _data[i];
                if (a._owner == owner && a._key == key && a._type == type && a._fn == fn)
                {
                    _data.RemoveAt(i);
                    i--;
                }
            }
        }
    }
}
