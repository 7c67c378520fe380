/*
 * A singleton holding two editable unit id fields, both defaulting to 10001. Awake only registers
 * the instance as I.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SYSALIN
{
    public class TestUnit : SBaseUI
    {
        public static TestUnit I = null;

        public int _unit1 = 10001;
        public int _unit2 = 10001;

        public override void Awake()
        {
            I = this;
        }
    }
}
