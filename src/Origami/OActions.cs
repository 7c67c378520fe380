using System;
using System.Collections.Generic;

namespace Origami
{
    /// <summary>
    /// 回调列表：同一个回调只加一次
    /// </summary>
    public class OActions
    {
        List<Action> _list = new List<Action>();

        public void Add(Action ac)
        {
            if (ac != null && !_list.Contains(ac))
                _list.Add(ac);
        }

        public void Remove(Action ac)
        {
            _list.Remove(ac);
        }

        public void Clear()
        {
            _list.Clear();
        }

        public void Run()
        {
            foreach (var ac in _list.ToArray())
                ac();
        }
    }

    public class OActions<T>
    {
        List<Action<T>> _list = new List<Action<T>>();

        public void Add(Action<T> ac)
        {
            if (ac != null && !_list.Contains(ac))
                _list.Add(ac);
        }

        public void Remove(Action<T> ac)
        {
            _list.Remove(ac);
        }

        public void Clear()
        {
            _list.Clear();
        }

        public void Run(T e)
        {
            foreach (var ac in _list.ToArray())
                ac(e);
        }
    }

    public class OActions<T1, T2>
    {
        List<Action<T1, T2>> _list = new List<Action<T1, T2>>();

        public void Add(Action<T1, T2> ac)
        {
            if (ac != null && !_list.Contains(ac))
                _list.Add(ac);
        }

        public void Remove(Action<T1, T2> ac)
        {
            _list.Remove(ac);
        }

        public void Clear()
        {
            _list.Clear();
        }

        public void Run(T1 e1, T2 e2)
        {
            foreach (var ac in _list.ToArray())
                ac(e1, e2);
        }
    }
}
