/*
 * Walks a Transform hierarchy depth-first and calls a callback for every component of type T it
 * finds, visiting a parent's components before its children's. LoopComponent is the public entry
 * point and forwards to the recursive Loop.
 */
using System;
using UnityEngine;

namespace Origami {
    public class HComponent {
        public static void LoopComponent<T>(Transform d, Action<T> onFn)
    where T : Component {
            Loop(d, onFn);
        }

        static void Loop<T>(Transform d, Action<T> onFn) where T : Component {
            var coms = d.GetComponents<T>();
            for (int i = 0; i < coms.Length; i++) {
                onFn(coms[i]);
            }

            for (int i = 0; i < d.childCount; i++) {
                var c = d.GetChild(i);
                Loop<T>(c, onFn);
            }
        }
    }
}
