/*
 * Wraps one AudioSource on a given Transform and adds the component if it is missing. Clips are
 * loaded by path through NRes.Load_AudioClip and played in its callback, either as the source's
 * main clip or as one-shots layered over it. Calls that take an id first map it to a path with
 * XData0.GetAudioPath. _bgm_path remembers the last main clip requested, so asking again for it
 * while it plays is ignored.
 */
using SYSALIN;
using RENNOTIA;
using UnityEngine;

namespace SYSALIN
{
    public class NAudio
    {
        public Transform _t;
        public AudioSource _au;
        public NAudio(Transform t)
        {
            _t = t;
            _au = _t.GetComponent<AudioSource>();
            if (_au == null)
            {
                _au = _t.gameObject.AddComponent<AudioSource>();
            }
        }

        public float Volume
        {
            get
            {
                return _au.volume;
            }
            set
            {
                _au.volume = value;
            }
        }
        public string _bgm_path;
        public void PlayByPath(string path)
        {
            if (string.IsNullOrEmpty(path))
                return;

            // Asking for the track that is already playing does nothing, so repeated calls do not
            // restart it. A stopped or paused source fails this test, so it reloads the clip and
            // plays it from the start.
            if (_au.isPlaying && path == _bgm_path)
                return;

            // The path is recorded before loading finishes. Until the callback starts playback, a
            // second request for the same path still passes the check above.
            _bgm_path = path;
            NRes.Load_AudioClip(NResPath.P_Audio(path), Play_LoadEnd);
        }
        void Play_LoadEnd(AudioClip e)
        {
            _au.clip = e;
            _au.Play();
        }
        public void Play(string id)
        {
            if (string.IsNullOrEmpty(id))
                return;
            string path = XData0.GetAudioPath(id);
            PlayByPath(path);
        }
        public void Pause()
        {
            if (_au.isPlaying)
            {
                _au.Pause();
            }
        }
        public void UnPause()
        {
            if (!_au.isPlaying)
            {
                _au.UnPause();
            }
        }
        public void Play()
        {
            if (!_au.isPlaying)
            {
                _au.Play();
            }
        }
        public void Stop()
        {
            if (_au.isPlaying)
            {
                _au.Stop();
            }
        }
        public void PlayOneShotByPath(string path)
        {
            if (string.IsNullOrEmpty(path))
                return;
            NRes.Load_AudioClip(NResPath.P_Audio(path), PlayOneShot_LoadEnd);
        }
        /// <summary>
        /// PlayOneShot leaves _au.clip unchanged, so one-shots overlap each other and any main clip
        /// on this source.
        /// </summary>
        void PlayOneShot_LoadEnd(AudioClip e)
        {
            _au.PlayOneShot(e);
        }

        public void PlayOneShot(string id)
        {
            if (string.IsNullOrEmpty(id))
                return;
            string path = XData0.GetAudioPath(id);
            PlayOneShotByPath(path);
        }
    }
}
