/*
 * Engine-level tests for battle code: the WWar event queue, mouse picking and key-to-skill
 * mapping, NUnitGroup grid placement, NModel_touch drag rotation and tap, and behaviour-tree
 * conditions that find their unit through an ID variable. Each test builds its own objects from
 * the NUnitData made in the constructor, feeds input through the Input setters and advances frames
 * with EngineLoop.Step before checking results. Host lets a condition task be evaluated outside a
 * running tree by driving its lifecycle calls by hand.
 */
using System.Collections.Generic;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using SYSALIN;
using UnityEngine;
using UnityEngine.SceneManagement;
using VALRETEC;
using Xunit;

namespace Game.Tests
{
    public class WarTests : EngineTest
    {
        /// <summary>
        /// Unit data made once per test instance by Units.Prepare and shared by every unit that
        /// Unit() builds.
        /// </summary>
        readonly NUnitData _data;

        public WarTests() { _data = Units.Prepare(); }

        NUnitBase Unit(Vector3 pos) { return Units.Make(_data, pos); }

        [Fact]
        public void WWar_runs_its_events_turns_a_click_on_a_unit_into_event_501_and_keys_into_skills()
        {
            // A main camera at z = -10 facing the origin lets a ray from the screen centre reach
            // the box of the unit placed at (0,0,0).
            var cam = new GameObject("cam") { tag = "MainCamera" };
            cam.AddComponent<Camera>();
            cam.transform.position = new Vector3(0, 1, -10);
            var war = new GameObject("war").AddComponent<WWar>();
            war.Init();
            var u = Unit(Vector3.zero);
            war._cp = u;
            var hits = new List<RaycastHit>();
            // Event 501 receives the RaycastHit as its first run argument, and the handler keeps
            // it for the transform check below.
            war.AddMyEvent(501, e => hits.Add((RaycastHit)e.GetRunArgs()[0]));
            int custom = 0;
            war.AddMyEvent(7, e => custom++);
            war.RunEvent(7);
            EngineLoop.Step(0.1f);
            Assert.Equal(1, custom);

            // With _isTouch on, holding the button at the screen centre for two frames gives
            // exactly one 501 event, and its hit is the unit's _box transform.
            war._isTouch = true;
            Input.SetMousePosition(new Vector3(Screen.width / 2, Screen.height / 2, 0));
            Input.SetMouseButton(0, true);
            EngineLoop.Step(0.1f);
            EngineLoop.Step(0.1f);
            Input.SetMouseButton(0, false);
            Assert.Single(hits);
            Assert.Same(u._box, hits[0].transform);

            // F_PlaySkill gets one int per fired key: h, k and l pressed for one frame each give
            // 1, 101 and 102, while j held across two frames fires on both frames and gives 0
            // twice.
            var skills = new List<int>();
            war.F_PlaySkill = skills.Add;
            foreach (var k in new[] { "h", "k", "l" })
            {
                Input.SetButton(k, true);
                EngineLoop.Step(0.1f);
                Input.SetButton(k, false);
            }
            Input.SetButton("j", true);
            EngineLoop.Step(0.1f);
            EngineLoop.Step(0.1f);
            Assert.Equal(new[] { 1, 101, 102, 0, 0 }, skills);
        }

        [Fact]
        public void NUnitGroup_places_its_units_on_the_grid()
        {
            // The group is centred on (10,0,0) with 2 columns and spacing 2, so the four items
            // form a 2x2 grid: item 0 at x 9, z -1, item 1 at x 11, and item 2 starting the next
            // row at z 1. Items are added before Init, and positions are read after it.
            var g = new GameObject("group").AddComponent<NUnitGroup>();
            g.transform.position = new Vector3(10, 0, 0);
            var items = new List<NUnitGroupItem>();
            for (int i = 0; i < 4; i++) items.Add(g.Add(null));
            g.Init(2, 2f);
            Assert.Equal(new Vector3(9, 0, -1), g.GetPos(items[0]));
            Assert.Equal(new Vector3(11, 0, -1), g.GetPos(items[1]));
            Assert.Equal(new Vector3(9, 0, 1), g.GetPos(items[2]));
        }

        [Fact]
        public void NModel_touch_turns_the_model_on_a_drag_and_plays_the_hit_on_a_tap()
        {
            // The test waits until UIRoot and its UI camera exist before it creates the model.
            SceneManager.LoadScene("Boot");
            Assert.True(RunUntil(() => Origami.UIRoot.I != null && Origami.UIRoot.I.UICamera != null));
            GameObject prefab = null;
            NRes.Load_RItem("Unit/Prefab/hero", e => prefab = e);
            var g = Object.Instantiate(prefab);
            var m = g.AddComponent<NModel_touch>();
            m.Init(_data);
            m.HasClickToVertigo = true;
            int clicks = 0;
            m._onClick = () => clicks++;
            var center = new Vector3(Screen.width / 2, Screen.height / 2 + 1, 0);

            Input.SetMousePosition(center);
            Input.SetMouseButton(0, true);
            // Holding the button while Mouse X is 3 over two frames rotates the model about y.
            Input.SetAxis("Mouse X", 3);
            EngineLoop.Step(0.1f);
            EngineLoop.Step(0.1f);
            Input.SetAxis("Mouse X", 0);
            Assert.NotEqual(0f, g.transform.localEulerAngles.y);

            void Tap()
            {
                Input.SetMouseButton(0, true);
                EngineLoop.Step(0.1f);
                Input.SetMouseButton(0, false);
                EngineLoop.Step(0.1f);
            }
            // Releasing the button after the drag counts as one click, and the animator moves to
            // the H_hit1 state.
            Input.SetMouseButton(0, false);
            EngineLoop.Step(0.1f);
            Assert.Equal(1, clicks);
            Assert.Equal(NUA.H_hit1, m._ac.GetCurrentAnimatorStateInfo(0).fullPathHash);
            // Time is advanced before the next tap, and that tap raises the click count to 2.
            Run(61f, 1f);
            Tap();
            Assert.Equal(2, clicks);
        }

        /// <summary>
        /// Puts an ID SharedInt on a fresh BehaviorTree so that condition tasks owned by it can
        /// resolve their unit from the ID.
        /// </summary>
        class Host
        {
            readonly Behavior _tree;
            public Host(int id)
            {
                _tree = new GameObject("tree").AddComponent<BehaviorTree>();
                _tree.SetVariable("ID", new SharedInt { Value = id });
            }
            /// <summary>
            /// Sets the owner, then runs OnAwake, OnStart and OnUpdate in that order, so each call
            /// is one full evaluation of a new task.
            /// </summary>
            public TaskStatus Tick(Task t)
            {
                t.Owner = _tree;
                t.OnAwake();
                t.OnStart();
                return t.OnUpdate();
            }
        }

        [Fact]
        public void Behaviour_tree_conditions_answer_for_the_unit_named_by_ID()
        {
            var u = Unit(Vector3.zero);
            var host = new Host(u.ID);
            bool canMove = true, hasAim = false;
            u.F_CanMove = () => canMove;
            u.F_HasAttackAim = () => hasAim;
            u.F_IsInSkillRange = r => r >= 3;
            Assert.Equal(TaskStatus.Success, host.Tick(new U_CanMove()));
            canMove = false;
            Assert.Equal(TaskStatus.Failure, host.Tick(new U_CanMove()));
            Assert.Equal(TaskStatus.Failure, host.Tick(new U_HasAttackAim()));
            hasAim = true;
            Assert.Equal(TaskStatus.Success, host.Tick(new U_HasAttackAim()));
            // The task's _range value reaches F_IsInSkillRange, which here is r >= 3, so 4
            // succeeds and 2 fails.
            Assert.Equal(TaskStatus.Success, host.Tick(new U_IsInSkillRange { _range = new SharedFloat { Value = 4 } }));
            Assert.Equal(TaskStatus.Failure, host.Tick(new U_IsInSkillRange { _range = new SharedFloat { Value = 2 } }));
            // A tree without the ID variable makes OnAwake log a configuration error instead of
            // resolving a unit.
            var missing = new U_CanMove { Owner = new GameObject("t").AddComponent<BehaviorTree>() };
            missing.OnAwake();
            Assert.Contains("Error: SharedInt ID 未配置", Log);
        }
    }
}
