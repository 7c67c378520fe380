/*
 * Time-based tween driver: _process tracks elapsed time between 0 and _duration, and _forward (+1
 * or -1) sets the direction. After Play, LateUpdate calls UpdateTween each frame, which advances
 * _process, fires timed actions and calls the virtual UpdateState for subclasses to apply the
 * value. When _process leaves the range, EndTween clamps it, applies the final state, restarts or
 * stops according to _playStyle, and runs the end callbacks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Origami {
    public class Tween : MonoBehaviour {
        public enum TweenType {
            TweenAlpha, TweenColor, TweenCustom, TweenPosAdv, TweenPosition, TweenRotation, TweenScale
        }
        public enum PlayStyle {
            Once, Loop, PingPong
        }
        /// <summary>
        /// Target transform; Play and Reset fall back to this component's own transform when it is
        /// unset.
        /// </summary>
        public Transform _t;
        public bool _isStart;
        public PlayStyle _playStyle;
        public float _duration = 1;
        protected float _forward = 1;
        /// <summary>
        /// Elapsed time on a 0.._duration scale; playing backward counts it down from _duration.
        /// </summary>
        protected float _process;
        public bool _ignoreTimeScale;
        public virtual void Play(bool isForward) {
            if (_t == null)
                _t = this.transform;
            _forward = isForward ? 1 : -1;
            // Clamping lets Play resume from wherever a previous run stopped, including an end
            // point reached through EndTween.
            if (_process < 0)
                _process = 0;
            if (_process > _duration)
                _process = _duration;
            this.enabled = true;
            _isStart = true;
        }

        public void RePlay(bool isForward) {
            Reset(isForward);
            Play(isForward);
        }

        public virtual void Reset(bool isForward) {
            if (_t == null)
                _t = this.transform;

            _forward = isForward ? 1 : -1;

            // Reset moves to the start of the chosen direction and stops; the state is applied
            // only when _duration is positive.
            _process = isForward ? 0 : _duration;
            _isStart = false;
            if (_duration > 0) {
                UpdateState();
            }
        }

        public virtual void UpdateState() {

        }

        public bool UpdateTween() {
            // With _ignoreTimeScale the unscaled frame time is used instead of the scaled one.
            _process += _forward * (_ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime);
            RunOnPerTime();
            // Timed actions run before this check, so on the frame that overshoots the end,
            // actions scheduled at _duration still fire. With _duration 0, the first frame with
            // nonzero delta ends the tween.
            if (_process < 0 || _process > _duration) {
                EndTween();
                return false;
            }
            if (_duration > 0) {
                UpdateState();
            }
            return true;
        }

        float _ct;
        void RunOnPerTime() {
            // Time elapsed in the play direction: with _duration 2, playing backward at _process
            // 0.5 gives _ct 1.5.
            _ct = _forward > 0 ? _process : _duration - _process;
            for (int i = 0; i < _listAc.Count; i++) {
                if (_listAc[i].Run(_ct)) {
                    // Each action fires once and is then removed; stepping i back keeps the next
                    // entry from being skipped. Removed actions do not fire again on later loops.
                    _listAc.RemoveAt(i);
                    i--;
                }
            }
        }
        public class PerData {
            public float Time;
            public Action Ac;
            public PerData(float t, Action ac) {
                this.Time = t;
                this.Ac = ac;
            }

            public bool Run(float t) {
                if (t < Time) {
                    return false;
                }
                if (Ac != null) {
                    Ac();
                }
                return true;
            }
        }
        List<PerData> _listAc = new List<PerData>();
        public void AddPerAction(float per, Action ac) {
            // The fraction is turned into seconds using the current _duration: per 0.5 with
            // _duration 2 schedules at 1. Changing _duration later does not rescale it.
            AddTimeAction(per * _duration, ac);
        }
        public void AddTimeAction(float time, Action ac) {
            _listAc.Add(new PerData(time, ac));
        }
        public virtual void EndTween() {
            if (_process < 0)
                _process = 0;
            if (_process > _duration)
                _process = _duration;
            UpdateState();
            switch (_playStyle) {
                case PlayStyle.Once:
                    this.enabled = false;
                    _isStart = false;
                    break;
                case PlayStyle.Loop:
                    // Loop jumps back to the start of the same direction; PingPong keeps _process
                    // at the reached end and reverses.
                    _process = _forward > 0 ? 0 : _duration;
                    Play(_forward > 0);
                    break;
                case PlayStyle.PingPong:
                    Play(_forward < 0);
                    break;
                default:
                    // Reached only for values outside the declared PlayStyle members.
                    _isStart = false;
                    _process = 0;
                    this.enabled = false;
                    break;
            }
            // End callbacks run after the play style is handled. In Loop and PingPong they run at
            // every turn and see the tween already restarted.
            RunTweenEnd();
        }

        void LateUpdate() {
            if (!_isStart)
                return;
            UpdateTween();
        }

        public void RunTweenEnd() {
            for (int i = 0; i < _onTweenEnd.Count; i++) {
                var a = _onTweenEnd[i];
                // Null entries, which can enter through the public list, are skipped.
                if (a != null)
                    a();
            }
        }
        public List<Action> _onTweenEnd = new List<Action>();

        public void AddOnTweenEnd(Action ac) {
            if (ac == null)
                return;
            // AddOnTweenEnd refuses null and callbacks already in the list.
            if (_onTweenEnd.Contains(ac))
                return;
            _onTweenEnd.Add(ac);
        }
        public void ClearOnTweenEnd() {
            _onTweenEnd.Clear();
        }
        public void RemoveOnTweenEnd(Action ac) {
            if (ac == null)
                return;
            if (_onTweenEnd.Contains(ac))
                _onTweenEnd.Remove(ac);
        }
    }
}
