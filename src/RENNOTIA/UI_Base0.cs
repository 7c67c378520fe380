/*
 * Base for the UI wrappers. It keeps one GameObject and its Transform, forwards common Transform
 * and GameObject calls to them, and offers helpers that switch the direct children on or off.
 * Subclasses call Init or set _g and _t in their constructors; every member dereferences these, so
 * using a wrapper before they are set throws NullReferenceException. The child helpers touch
 * direct children only, and set every one of them either active or inactive.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RENNOTIA
{
    public class UI_Base0
    {
        public GameObject _g = null;
        public Transform _t = null;


        protected virtual void Init(Transform t)
        {
            _t = t;
            _g = _t.gameObject;
        }

        protected virtual void Init(GameObject g)
        {
            _g = g;
            _t = _g.transform;
        }

        public Vector3 Position { get { return _t.position; } set { _t.position = value; } }
        public Vector3 LocalPosition { get { return _t.localPosition; } set { _t.localPosition = value; } }
        public Vector3 LocalScale { get { return _t.localScale; } set { _t.localScale = value; } }

        public bool Active { get { return _g.activeSelf; } set { _g.SetActive(value); } }

        public Transform Find(string path) { return _t.Find(path); }

        public T GetComponent<T>() { return _t.GetComponent<T>(); }
        public T[] GetComponents<T>() { return _t.GetComponents<T>(); }
        public T[] GetComponentsInChildren<T>() { return _t.GetComponentsInChildren<T>(); }
        public T AddComponent<T>() where T : MonoBehaviour 
        {
            return _g.AddComponent<T>();
        }

        public int ChildCount { get { return _t.childCount; } }
        public Transform GetChild(int index) { return _t.GetChild(index); }

        /// <summary>
        /// Object name of the wrapped transform; the button click handlers switch on it to tell
        /// buttons apart.
        /// </summary>
        public string Name { get { return _t.name; } }

        public Transform Parent { get { return _t.parent; } }

        public void SetParent(Transform p) { _t.SetParent(p); }

        public void SetParent(UI_Base0 p) { _t.SetParent(p._t); }

        public void SetParent(Transform p, bool worldPosionStay) { _t.SetParent(p, worldPosionStay); }
        public void SetParent(UI_Base0 p, bool worldPosionStay) { _t.SetParent(p._t, worldPosionStay); }

        /// <summary>
        /// Parenting without keeping world position, then zeroing local position and setting unit
        /// scale, places the object at the parent's origin; rotation is left as it was.
        /// </summary>
        public void SetParent_Reset(Transform p) { SetParent(p, false); _t.localPosition = Vector3.zero; _t.localScale = Vector3.one; }

        public void SetParent_Reset(UI_Base0 p) { SetParent(p, false); _t.localPosition = Vector3.zero; _t.localScale = Vector3.one; }

        public void SetAsFirstSibling() { _t.SetAsFirstSibling(); }

        public void SetAsLastSibling() { _t.SetAsLastSibling(); }

        public void SetSiblingIndex(int index) { _t.SetSiblingIndex(index); }

        public int GetSiblingIndex() { return _t.GetSiblingIndex(); }

        /// <summary>
        /// Activates each direct child whose name is in the list and deactivates the rest. For
        /// names A and C over children A, B and C, only B is hidden, and an empty list hides all.
        /// </summary>
        public void SetActivesInChildren(List<string> names)
        {
            GameObject t = null;
            Dictionary<string, bool> dic = new Dictionary<string, bool>();
            for (int i = 0; i < names.Count; i++)
            {
                if (dic.ContainsKey(names[i]))
                {
                    // Dictionary.Add throws on a repeated key, so duplicates are skipped; the
                    // stored bool values are never read.
                    continue;
                }
                dic.Add(names[i], false);
            }

            for (int i = 0; i < _t.childCount; i++)
            {
                t = _t.GetChild(i).gameObject;

                t.SetActive(dic.ContainsKey(t.name));
            }
        }

        public void SetActivesInChildren(params string[] names)
        {
            GameObject t = null;
            Dictionary<string, bool> dic = new Dictionary<string, bool>();
            for (int i = 0; i < names.Length; i++)
            {
                if (dic.ContainsKey(names[i]))
                {
                    continue;
                }
                dic.Add(names[i], false);
            }

            for (int i = 0; i < _t.childCount; i++)
            {
                t = _t.GetChild(i).gameObject;

                t.SetActive(dic.ContainsKey(t.name));
            }
        }

        /// <summary>
        /// With five children and num 2, children 0 and 1 show and children 2 to 4 hide; num 0 or
        /// less hides all.
        /// </summary>
        public void SetActivesInChildren(int num)
        {
            GameObject t = null;
            for (int i = 0; i < _t.childCount; i++)
            {
                t = _t.GetChild(i).gameObject;

                t.SetActive(i < num);
            }
        }

        public void SetActiveInChildren(string name)
        {
            GameObject t = null;
            for (int i = 0; i < _t.childCount; i++)
            {
                t = _t.GetChild(i).gameObject;

                // Several children that share the name all stay visible.
                t.SetActive(t.name == name);
            }
        }

        public void SetActiveInChildren(int index)
        {
            GameObject t = null;
            for (int i = 0; i < _t.childCount; i++)
            {
                t = _t.GetChild(i).gameObject;

                // An index outside the child range hides every child.
                t.SetActive(i == index);
            }
        }

        public void SetActiveInChildren(Transform t) { SetActiveInChildren(t.gameObject); }

        public void SetActiveInChildren(GameObject g)
        {
            GameObject t = null;
            for (int i = 0; i < _t.childCount; i++)
            {
                t = _t.GetChild(i).gameObject;

                // Compared by reference, so an object that is not a direct child hides them all.
                t.SetActive(t == g);
            }
        }

        public void SetActiveInChildren(UI_Base0 con) { SetActiveInChildren(con._g); }
    }
}
