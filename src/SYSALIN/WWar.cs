/*
 * Drives the battle scene as a Unity component, with a static instance I. Each frame Update drains
 * queued events and turns taps or clicks on the hit-box layer into event 501. While the controlled
 * unit _cp runs, Update also maps keyboard buttons to skill ids for F_PlaySkill, then calls
 * F_Update last. OnDestroy runs the registered dispose callbacks and clears the instance.
 */
using System;
using COK.ZyRes;
using COK.CFG;
using BaseData;
using System.Collections;
using System.Collections.Generic;
using Spine.Unity;
using BehaviorDesigner.Runtime;
using SPDef;
using DataCenter;
using SPStruct;
using LitJson;
using Panel;
using UnityEngine;
using UnityEngine.EventSystems;
using Spine;
using SYSALIN;
namespace SYSALIN
{
    public class WWar : SBaseUI
    {
        public static WWar I;
        public List<Action> DisposeEvent = new List<Action>();

        public bool _isEnd;

        public NUnitBase _cp;
        public Transform _pos;

        public bool _isTouch;

        /// <summary>
        /// Event(int eventID),eventID:编号
        /// </summary>
        public GEventM _event = new GEventM();

        GEvent _temp_event;
        bool _isRunEvent;
        /// <summary>
        /// Earliest Time.time at which the next click is accepted. The low start value lets the
        /// first click through.
        /// </summary>
        float _clickTime = -99999;
        /// <summary>
        /// -1 means no skill was pressed this frame.
        /// </summary>
        int _skillID = -1;

        public Action F_Update;
        public Action<int> F_PlaySkill;
        private void OnDestroy()
        {
            for (int i = 0; i < DisposeEvent.Count; i++)
            {
                DisposeEvent[i]();
            }
            I = null;
            F_Update = null;
        }
        public void AddMyEvent(int eventID, Action<GEvent> fn)
        {
            _event.AddEvent(this, eventID, fn);
        }
        public void AddMyEvent(string eventName, Action<GEvent> fn)
        {
            _event.AddEvent(this, eventName, fn);
        }
        public void RunEvent(int e_War, params object[] args)
        {
            _event.RunNewEvent(e_War, null, args);
        }
        void Update()
        {
            // _isRunEvent stops a second drain from starting while one is active. RunGEvent has no
            // yield inside its loop, so StartCoroutine runs the whole drain at once within this
            // Update.
            if (!_isRunEvent && _event._runData.Count > 0)
            {
                _isRunEvent = true;
                StartCoroutine(RunGEvent());
            }
            if (_isTouch && Time.time > _clickTime)
            {
                if (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began)
                {
                    // Clicks are throttled to one per 0.2 seconds.
                    _clickTime = Time.time + 0.2f;
                    RaycastHit hit;
                    if (Camera.main != null)
                    {
                        // Rays reach 1000 units and hit only the NLayer._HitBoxA mask, and the hit
                        // is passed as the event argument.
                        if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, 1000, NLayer._HitBoxA))
                        {
                            RunEvent(501, hit);
                        }
                    }
                }
                else if (Input.GetMouseButton(0))
                {
                    _clickTime = Time.time + 0.2f;
                    RaycastHit hit;
                    if (Camera.main != null)
                    {
                        if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, 1000, NLayer._HitBoxA))
                        {
                            RunEvent(501, hit);
                        }
                    }
                }
            }
            if (_cp != null && !_cp._isStop)
            {
                UpdateBtn();

            }
            if (F_Update != null)
            {
                F_Update();
            }
        }
        public IEnumerator RunGEvent()
        {
            while (true)
            {
                _temp_event = _event.RunData_Get();
                if (_temp_event == null)
                {
                    break;
                }
                // Events whose owner is disabled are skipped, and the loop moves on to the next
                // queued one.
                if (!_event.IsEnableEvent(_temp_event._event._owner))
                {
                    continue;
                }
                _temp_event.Run();
            }
            _isRunEvent = false;
            yield break;
        }
        public void Init()
        {
            NUnitM.Init();
        }
        public override void Awake()
        {
            base.Awake();
            I = this;
        }
        void UpdateBtn()
        {
            // j uses GetButton, so it fires every frame while held, while the other buttons fire
            // once per press. The buttons are checked in order, and only the first match counts.
            if (Input.GetButton("j"))
            {
                _skillID = 0;
            }
            else if (Input.GetButtonDown("h"))
            {
                _skillID = 1;
            }
            else if (Input.GetButtonDown("u"))
            {
                _skillID = 2;
            }
            else if (Input.GetButtonDown("i"))
            {
                _skillID = 3;
            }
            else if (Input.GetButtonDown("o"))
            {
                _skillID = 4;
            }
            else if (Input.GetButtonDown("k"))
            {
                _skillID = 101;
            }
            else if (Input.GetButtonDown("l"))
            {
                _skillID = 102;
            }
            if (_skillID != -1)
            {
                if (F_PlaySkill != null)
                {
                    F_PlaySkill(_skillID);
                }
                // Reset after dispatch, so a skill is sent once per detected press.
                _skillID = -1;
            }
        }
        int _ixA2;
        public void UpdateByNet()
        {
            // Passes the network update on to the units held by NUnitM.I.
            for (_ixA2 = 0; _ixA2 < NUnitM.I.All.Count; _ixA2++)
            {
                NUnitM.I.Alls[_ixA2].UpdateByNet();
            }
        }
    }
}
