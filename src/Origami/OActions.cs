/*
 * Callback lists taking zero, one or two arguments, used by the UI components for their
 * notifications.
 */
using System;
using System.Collections.Generic;

namespace Origami
{
    /// <summary>
    /// 回调列表：同一个回调只加一次
    /// </summary>
    public class OActionList<TAction> where TAction : Delegate
    {
        protected List<TAction> _list = new List<TAction>();

        public void Add(TAction ac)
        {
            // Null and an already-added delegate are ignored under delegate equality, so adding
            // the same method twice calls it only once.
            if (ac != null && !_list.Contains(ac))
                _list.Add(ac);
        }

        public void Remove(TAction ac)
        {
            _list.Remove(ac);
        }

        public void Clear()
        {
            _list.Clear();
        }
    }

    public class OActions : OActionList<Action>
    {
        public void Run()
        {
            // Runs over a copy, so callbacks may add or remove entries during a run; the changes
            // apply from the next Run.
            foreach (var ac in _list.ToArray())
                ac();
        }
    }

    public class OActions<T> : OActionList<Action<T>>
    {
        public void Run(T e)
        {
            foreach (var ac in _list.ToArray())
                ac(e);
        }
    }

    public class OActions<T1, T2> : OActionList<Action<T1, T2>>
    {
        public void Run(T1 e1, T2 e2)
        {
            foreach (var ac in _list.ToArray())
                ac(e1, e2);
        }
    }
}
