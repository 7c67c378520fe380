/*
 * Scene-graph helpers: they toggle or find objects by path, remove a component, parent a child
 * with reset local values and destroy a root object by name. Path lookups find the root with
 * GameObject.Find using a leading '/' and resolve the rest with Transform.Find.
 */
using System;
using UnityEngine;

namespace SYSALIN {
    public class NGameObj {
        public static void SetActive(Transform t, string path, bool isActive) {
            // Path is relative to t; nothing happens when it is not found.
            var obj = t.Find(path);
            if (obj != null) {
                obj.gameObject.SetActive(isActive);
            }
        }
        public static void DestroyCss(GameObject e, Type type) {
            // Only the first component of that type is removed, immediately rather than at frame
            // end.
            Component c = e.GetComponent(type);
            if (c != null)
                GameObject.DestroyImmediate(c);
        }
        public static void DestroyCss(Transform e, Type type) {
            Component c = e.GetComponent(type);
            if (c != null)
                GameObject.DestroyImmediate(c);
        }
        public static void AddChild_Pos0(Transform parent, Transform child) {
            // worldPositionStays false keeps the child's local values; only the position is then
            // zeroed, and rotation and scale are left as they were.
            child.SetParent(parent, false);
            child.localPosition = Vector3.zero;
        }
        public static void AddChild0(Transform parent, Transform child) {
            // The parent setter keeps the world transform, so position, scale and rotation are
            // reset explicitly afterwards.
            child.parent = parent;
            child.localPosition = Vector3.zero;
            child.localScale = Vector3.one;
            child.localRotation = Quaternion.identity;
        }
        public static Transform Find(string path) {
            //路径格式 obj, obj/child1, obj/child1/child2
            var paths = path.Split(new[] { '/' }, 2, StringSplitOptions.RemoveEmptyEntries);
            // The split is limited to two pieces, so 'a/b/c' gives root 'a' and child path 'b/c'.
            if (paths.Length == 2) {
                // The leading '/' restricts GameObject.Find to root objects, and it finds only
                // active ones.
                var root = GameObject.Find("/" + paths[0]);
                if (root != null) {
                    return root.transform.Find(paths[1]);
                }
            } else if (paths.Length == 1) {
                var root = GameObject.Find("/" + paths[0]);
                if (root != null) {
                    return root.transform;
                }
            }
            return null;
        }
        //删除指定的结点
        public static void DelObj(string name) {
            // Prefixing '/' limits the search to root objects; an empty name throws at name[0].
            if (name[0] != '/') name = '/' + name;
            var go = GameObject.Find(name);
            if (go == null) return;
            go.SetActive(false);
            GameObject.DestroyImmediate(go);
        }
    }
}
