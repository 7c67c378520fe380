/*
 * A singleton audio hub built from three child Transforms: two looping music channels and one
 * non-looping effects channel, each wrapped in NAudio. It also reparents the child found as "al"
 * onto a chosen Transform. The static methods forward to the instance and return quietly when
 * there is none. The static volumes _v_bgm and _v_sound act as switches: at or below 0.001, the
 * play, pause and unpause calls for that category are skipped, while the stop calls still run.
 * Awake must run before the static calls do anything, and OnDestroy clears I.
 */
using SYSALIN;
using RENNOTIA;
using UnityEngine;

namespace SYSALIN
{
    public class NAudioG : SBaseUI
    {
        public static NAudioG I = null;
        void OnDestroy()
        {
            I = null;
        }
        public static void Init()
        {

        }

        public NAudio _bgm;
        public NAudio _bgm2;
        public NAudio _sound;
        public Transform _auL;

        public static void SetListener(Transform t)
        {
            if (I == null)
                return;
            // With a null target the "al" child goes back under this object. Otherwise it is
            // placed under t through NGameObj.AddChild_Pos0.
            if (t == null)
            {
                NGameObj.AddChild_Pos0(I._t, I._auL);
            }
            else
            {
                NGameObj.AddChild_Pos0(t, I._auL);
            }
        }
        public override void Awake()
        {
            base.Awake();
            // The children "al", "sc1", "sc2" and "cut" must exist, because the NAudio constructor
            // calls GetComponent on each Transform that Find returns.
            _auL = _t.Find("al");
            var t = _t.Find("sc1");
            _bgm = new NAudio(t);
            // Only the two music channels loop. One-shots on the effects channel do not use the
            // loop flag anyway.
            _bgm._au.loop = true;

            t = _t.Find("sc2");
            _bgm2 = new NAudio(t);
            _bgm2._au.loop = true;
            t = _t.Find("cut");
            _sound = new NAudio(t);
            _sound._au.loop = false;
            I = this;
            GetMicrophone();
        }

        public static float _v_bgm = 1;
        public static float _v_sound = 1;
        public static bool HasBGM
        {
            get
            {
                // This is a threshold rather than zero, so a tiny slider value still counts as
                // silent. For example, 0.0005 gives false and 0.002 gives true.
                return _v_bgm > 0.001f; 
            }
        }
        public static bool HasSound
        {
            get
            {
                return _v_sound > 0.001f;
            }
        }
        public static void SetVolume_BGM(float v)
        {
            _v_bgm = v;
            // The value is stored even when it makes HasBGM false. Both music channels get it, and
            // the instance must already exist.
            I._bgm.Volume = v;
            I._bgm2.Volume = v;
        }
        public static void SetVolume_Sound(float v)
        {
            _v_sound = v;
            I._sound.Volume = v;
        }

        public static void PlayBGM(string id)
        {
            // With music silent, the request is dropped rather than queued, so raising the volume
            // later does not start this track.
            if (!HasBGM || I == null)
                return;
            I._bgm.Play(id);
        }
        public static void PlayBGM_Path(string path)
        {
            if (!HasBGM || I == null)
                return;
            I._bgm.PlayByPath(path);
        }
        public static void PlayBGM()
        {
            if (!HasBGM || I == null)
                return;
            I._bgm.Play();
        }

        public static void PauseBGM()
        {
            if (!HasBGM || I == null)
                return;
            I._bgm.Pause();
        }
        public static void UnPauseBGM()
        {
            if (!HasBGM || I == null)
                return;
            I._bgm.UnPause();
        }

        public static void StopBGM()
        {
            // Stop skips the HasBGM check, so music can still be stopped after its volume was set
            // to zero.
            if (I == null)
                return;
            I._bgm.Stop();
        }

        public static void PlayBGM2(string id)
        {
            if (!HasBGM || I == null)
                return;
            I._bgm2.Play(id);
        }
        public static void PlayBGM2_Path(string path)
        {
            if (!HasBGM || I == null)
                return;
            I._bgm2.PlayByPath(path);
        }
        public static void PlayBGM2()
        {
            if (!HasBGM || I == null)
                return;
            I._bgm2.Play();
        }

        public static void PauseBGM2()
        {
            if (!HasBGM || I == null)
                return;
            I._bgm2.Pause();
        }
        public static void UnPauseBGM2()
        {
            if (!HasBGM || I == null)
                return;
            I._bgm2.UnPause();
        }

        public static void StopBGM2()
        {
            if (I == null)
                return;
            I._bgm2.Stop();
        }

        public static void PlaySound(string id)
        {
            if (!HasSound || I == null)
                return;
            I._sound.PlayOneShot(id);
        }
        public static void PlaySoundByPath(string path)
        {
            if (!HasSound || I == null)
                return;
            // Effects use one-shots, so several sounds can play at once on the single "cut"
            // source.
            I._sound.PlayOneShotByPath(path);
        }
        public static void GetMicrophone()
        {
            var devices = Microphone.devices;
        }
    }
}
