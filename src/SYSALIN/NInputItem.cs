/*
 * Checks one binding against UnityEngine.Input each time Update runs. Key types query keys by name
 * and Button types query named virtual buttons, each in held, pressed-this-frame or
 * released-this-frame form. A match calls _fn and returns true, which makes NInput skip the
 * remaining bindings.
 */
using UnityEngine;

namespace SYSALIN
{
    public class NInputItem
    {
        public object _owner;
        public NInputType _type;
        public string _key;
        public System.Action _fn;

        /// <summary>
        /// 返回是否break
        /// </summary>
        public bool Update()
        {
            switch (_type)
            {
                case NInputType.Key:
                    if (Input.GetKey(_key))
                    {
                        _fn();
                        return true;
                    }
                    break;
                case NInputType.KeyDown:
                    if (Input.GetKeyDown(_key))
                    {
                        _fn();
                        return true;
                    }
                    break;
                case NInputType.KeyUp:
                    if (Input.GetKeyUp(_key))
                    {
                        _fn();
                        return true;
                    }
                    break;
                case NInputType.Button:
                    if (Input.GetButton(_key))
                    {
                        _fn();
                        return true;
                    }
                    break;
                case NInputType.ButtonDown:
                    if (Input.GetButtonDown(_key))
                    {
                        _fn();
                        return true;
                    }
                    break;
                case NInputType.ButtonUp:
                    if (Input.GetButtonUp(_key))
                    {
                        _fn();
                        return true;
                    }
                    break;
                // AxisRaw fires only when the raw value is exactly 1, so the negative direction
                // (-1) and rest (0) never fire. It returns false even after calling _fn, so it
                // never blocks later bindings.
                case NInputType.AxisRaw:
                    if (Input.GetAxisRaw(_key) == 1)
                    {
                        _fn();
                    }
                    break;
            }

            return false;
        }
    }

}
