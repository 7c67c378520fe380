/*
 * Binary search over a list where the condition holds for a leading run of items and fails for the
 * rest; FindHalf returns the index of the last item that passes. GetHalf narrows an inclusive
 * index range [x, y], held in a Vector2Int, until both ends meet.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Origami {
    public class HList {
        public static int FindHalf<T>(List<T> list, Func<T, bool> condition) {
            // An empty list gives -1. A one-item list gives 0 whether or not the condition holds.
            // Index 0 is never tested, so 0 is also returned when no item passes.
            if (list.Count == 0) return -1;
            Vector2Int pos = new Vector2Int(0, list.Count - 1);
            GetHalf(list, condition, ref pos);
            return pos.x;
        }

        static void GetHalf<T>(List<T> list, Func<T, bool> condition, ref Vector2Int pos) {
            int dif = pos.y - pos.x;
            var m = pos.x + (dif >> 1);
            // With two indices left, the midpoint would equal x and never move, so y is tested
            // directly. Example: values 1,3,5,7,9 with v < 6 go (0,4) → x=2, (2,4) → y=3, (2,3) →
            // y=2, giving 2.
            if (dif == 1) {
                if (condition(list[pos.y])) {
                    pos.x = pos.y;
                } else {
                    pos.y = pos.x;
                }
            } else {
                if (condition(list[m])) {
                    pos.x = m;
                } else {
                    pos.y = m;
                }
            }

            if (pos.x != pos.y)
                GetHalf(list, condition, ref pos);
        }
    }
}
