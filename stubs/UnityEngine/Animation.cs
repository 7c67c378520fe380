// Stand-in for the Unity engine (not the real engine): the animator as bookkeeping. It keeps the
// current and next state by hash, advances their time by deltaTime * speed, finishes cross-fades,
// and sends the events of each state's clip to the components of its object. Nothing is posed.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AnimationEvent
    {
        public string functionName;
        public string stringParameter;
        public float floatParameter;
        public int intParameter;
        public float time;
    }

    public class RuntimeAnimatorController : Object
    {
        /// <summary>Each state's clip, under the hash of its short and its full ("Base Layer.") name.</summary>
        internal readonly Dictionary<int, AnimationClip> m_Clips = new Dictionary<int, AnimationClip>();

        /// <summary>A controller file holds one "state=clip path in Resources" a line.</summary>
        internal static RuntimeAnimatorController FromSettings(Dictionary<string, string> states)
        {
            var c = new RuntimeAnimatorController();
            foreach (var s in states)
            {
                var clip = Resources.Load<AnimationClip>(s.Value);
                c.m_Clips[Animator.StringToHash(s.Key)] = clip;
                c.m_Clips[Animator.StringToHash("Base Layer." + s.Key)] = clip;
            }
            return c;
        }
    }

    public struct AnimatorStateInfo
    {
        internal int m_Hash;
        internal float m_Time, m_Length;
        [Obsolete] public int nameHash { get { return m_Hash; } }
        public int fullPathHash { get { return m_Hash; } }
        public float normalizedTime { get { return m_Length > 0 ? m_Time / m_Length : 0; } }
        public float length { get { return m_Length; } }
    }

    public class Animator : Behaviour
    {
        public float speed = 1f;
        public bool applyRootMotion;
        public RuntimeAnimatorController runtimeAnimatorController;
        [SerializeField] int m_LayerCount = 1;
        AnimatorStateInfo m_Cur, m_Next;
        float m_Fade, m_FadeTime;

        public int layerCount { get { return m_LayerCount; } }
        public void SetLayerWeight(int layer, float weight) { }

        /// <summary>The CRC-32 of the name, as the engine hashes state names.</summary>
        public static int StringToHash(string name)
        {
            uint crc = 0xFFFFFFFF;
            foreach (var b in System.Text.Encoding.UTF8.GetBytes(name))
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
            }
            return (int)~crc;
        }

        AnimationClip Clip(int hash)
        {
            AnimationClip c = null;
            if (runtimeAnimatorController != null) runtimeAnimatorController.m_Clips.TryGetValue(hash, out c);
            return c;
        }

        AnimatorStateInfo State(int hash, float normalizedTime)
        {
            var c = Clip(hash);
            float len = c == null ? 1f : c.length;
            return new AnimatorStateInfo { m_Hash = hash, m_Length = len, m_Time = normalizedTime * len };
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) { return m_Cur; }
        public AnimatorStateInfo GetNextAnimatorStateInfo(int layer) { return m_Next; }

        public void Play(int stateNameHash) { Play(stateNameHash, -1, float.NegativeInfinity); }
        public void Play(int stateNameHash, int layer, float normalizedTime)
        {
            m_Next = default(AnimatorStateInfo);
            m_Cur = State(stateNameHash, float.IsNegativeInfinity(normalizedTime) ? 0 : normalizedTime);
        }

        /// <summary>The fade lasts the given fraction of the current state's length.</summary>
        public void CrossFade(int stateNameHash, float normalizedTransitionDuration)
        {
            m_Next = State(stateNameHash, 0);
            m_FadeTime = 0;
            m_Fade = normalizedTransitionDuration * m_Cur.m_Length;
        }

        /// <summary>Advances the states by dt seconds (times speed), firing clip events on the way.</summary>
        public void Update(float dt)
        {
            float t = dt * speed;
            m_Cur = Advance(m_Cur, t);
            if (m_Next.m_Hash == 0) return;
            m_Next = Advance(m_Next, t);
            m_FadeTime += t;
            if (m_FadeTime >= m_Fade)
            {
                m_Cur = m_Next;
                m_Next = default(AnimatorStateInfo);
            }
        }

        AnimatorStateInfo Advance(AnimatorStateInfo s, float t)
        {
            if (s.m_Hash == 0) return s;
            float from = s.m_Time;
            s.m_Time += t;
            var clip = Clip(s.m_Hash);
            if (clip != null && s.m_Length > 0)
                foreach (var e in clip.m_Events.ToArray())
                    for (int k = (int)Math.Floor(from / s.m_Length); k <= (int)Math.Floor(s.m_Time / s.m_Length); k++)
                    {
                        float at = k * s.m_Length + e.time;
                        if (at > from && at <= s.m_Time) EngineLoop.SendMessage(gameObject, e.functionName, e);
                    }
            return s;
        }

        internal static void UpdateAll(float dt)
        {
            foreach (var g in EngineLoop.AllObjects())
                if (g.InScene && g.activeInHierarchy)
                    foreach (var a in g.GetComponents<Animator>())
                        if (a.enabled) a.Update(dt);
        }
    }
}
