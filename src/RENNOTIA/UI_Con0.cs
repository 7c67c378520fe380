/*
 * Generic container wrapper that sets _g and _t directly and adds ways to replay and time effects
 * on the object.
 */
using SYSALIN;
using Origami;
using System.Collections;
using UnityEngine;

namespace RENNOTIA
{
    public class UI_Con0 : UI_Base0
    {
        public UI_Con0(GameObject g)
        {
            _g = g;
            _t = g.transform;
        }

        public UI_Con0(Transform t)
        {
            _g = t.gameObject;
            _t = t;
        }

        public void SetEnabledInChildren<T>(bool enabled) where T : Behaviour
        {
            T[] com = GetComponentsInChildren<T>();
            for (int i = 0; i < com.Length; i++)
            {
                com[i].enabled = enabled;
            }
        }

        public void Play()
        {
            // Switching the object off and on runs its components' OnDisable and OnEnable again,
            // which restarts effects that begin there.
            Active = false;
            Active = true;
        }

        public void Play(float during, System.Action onEnd = null)
        {
            OEffectLayer _effectLayer = _t.GetComponent<OEffectLayer>();
            if (_effectLayer == null)
            {
                _effectLayer = _g.AddComponent<OEffectLayer>();
                // An OEffectLayer added here starts at layer 1000; one that is already present
                // keeps its layer.
                _effectLayer.Layer = 1000;
            }

            Active = false;
            Active = true;

            // The wait is in scaled game time, and deactivating the object stops the coroutine, so
            // onEnd then never runs.
            _effectLayer.StartCoroutine(PlayEffect(during, onEnd));
        }

        IEnumerator PlayEffect(float during, System.Action onEnd)
        {
            yield return new WaitForSeconds(during);
            if (onEnd != null) onEnd();
        }

        public void ResetLayer()
        {
            // Requires an OEffectLayer on the object, such as the one Play(during) adds; without
            // one, GetComponent gives null and this call throws.
            _t.GetComponent<OEffectLayer>().ResetLayer(); 
        }

        public void ResetLayer(int layer)
        {
            _t.GetComponent<OEffectLayer>().Layer = layer;
        }
    }
}
