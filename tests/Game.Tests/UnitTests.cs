/*
 * Builds hero units the way the game does and drives them through the engine loop. The tests cover
 * joystick and MoveToPos movement, normal-attack combos and skills with their clip timeline, hit
 * reactions moved through the CharacterController, and the NUA action rules and speed factors.
 * Units.Prepare initialises the layers, the unit manager and the hero data. Units.Make
 * instantiates the prefab, initialises it with that data and registers it with NUnitM. Each test
 * gets a new UnitTests instance, whose constructor prepares the data and lays a ground collider so
 * units stand and land at y = 0.
 */
using System.Collections.Generic;
using System.Linq;
using SYSALIN;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>Units built as the program builds them: the prefab, then NUnitBase.Init with data from NUnitDataM.</summary>
    static class Units
    {
        /// <summary>
        /// Returns the hero data only if NUnitDataM calls back before Get returns. Nothing here
        /// waits for a later callback.
        /// </summary>
        public static NUnitData Prepare()
        {
            new GameObject("NApp").AddComponent<NRes_LoadM>();
            NLayer.Init();
            NUnitM.Init();
            NUnitData data = null;
            NUnitDataM.Get("hero", d => data = d);
            return data;
        }

        /// <summary>
        /// The same holds for the prefab: Instantiate needs Load_RItem to have called back already.
        /// Init and then InitEnd set the unit up, clearing _isStop lets it act, and AddUnit
        /// registers it so NUnitM can find it by ID.
        /// </summary>
        public static NUnitBase Make(NUnitData data, Vector3 pos)
        {
            GameObject prefab = null;
            NRes.Load_RItem("Unit/Prefab/hero", e => prefab = e);
            var g = Object.Instantiate(prefab);
            g.transform.position = pos;
            var u = g.AddComponent<NUnitBase>();
            u.Init(data);
            u.InitEnd();
            u._isStop = false;
            NUnitM.AddUnit(u);
            return u;
        }
    }

    public class UnitTests : EngineTest
    {
        readonly NUnitData _data;

        public UnitTests()
        {
            _data = Units.Prepare();
            // A 200×200 box one unit thick, centered at y = -0.5, has its top face at y = 0, the
            // height units stand on and land at.
            var ground = new GameObject("ground") { layer = NLayer.N_Ground };
            var box = ground.AddComponent<BoxCollider>();
            box.size = new Vector3(200, 1, 200);
            box.center = new Vector3(0, -0.5f, 0);
        }

        NUnitBase Unit(Vector3 pos) { return Units.Make(_data, pos); }

        /// <summary>
        /// Returns the full-path hash of the animator's current state on layer 0, for comparing
        /// with the NUA hashes.
        /// </summary>
        static int State(NUnitBase u) { return u._ua._ac.GetCurrentAnimatorStateInfo(0).fullPathHash; }

        [Fact]
        public void A_new_unit_idles_and_NUnitM_finds_and_clears_it()
        {
            var u = Unit(Vector3.zero);
            Run(0.5f);
            Assert.Equal(NUA.H_idle, State(u));
            Assert.Same(u, NUnitM.GetUnit(u.ID));
            // The expected distance of 2 takes no account of the y difference of 5 between the
            // points.
            Assert.Equal(2f / 1f, u.GetDis_XZ(Vector3.zero, new Vector3(1, 5, 1)));
            // RmvUnit unregisters the unit. After it is added again, Dispose on the manager
            // deactivates it.
            NUnitM.RmvUnit(u);
            Assert.Null(NUnitM.GetUnit(u.ID));
            NUnitM.AddUnit(u);
            NUnitM.Dispose();
            Assert.False(u.gameObject.activeSelf);
        }

        [Fact]
        public void Normal_attacks_chain_the_combo_skills_play_and_the_clip_timeline_fires()
        {
            var u = Unit(Vector3.zero);
            var fired = new List<(string, UD_Item_Type)>();
            u._ua.F_AniRun = (a, i) => fired.Add((a.name, i.type));
            Run(0.2f);
            // The player camera targets the unit, and the joystick object carries NEasyTouchTop,
            // through which BtnClick sends button presses.
            var cam = new GameObject("cam").AddComponent<NPlayerCamera>();
            cam._target = u.transform;
            new GameObject("touch").AddComponent<ETCJoystick>().gameObject.AddComponent<NEasyTouchTop>();
            NEasyTouchTop.BtnClick(101);
            Run(0.2f);
            Assert.Equal(NUA.H_attack1_1, State(u));
            Assert.True(u.Action.AcIs_Attack());
            // AttackNormal during attack1_1 chains to attack1_2 within 1.2 s. The clip timeline
            // reports attack1's attack and move items through F_AniRun.
            u._ua.AttackNormal();
            Run(1.2f);
            Assert.Equal(NUA.H_attack1_2, State(u));
            Assert.Contains(("attack1", UD_Item_Type.attack), fired);
            Assert.Contains(("attack1", UD_Item_Type.move), fired);
            // After another 1.5 s, attack2's hit item has fired and the unit is back in idle.
            Run(1.5f);
            Assert.Contains(("attack2", UD_Item_Type.hit), fired);
            Assert.Equal(NUA.H_idle, State(u));

            // Button 102 plays skill01, and the skill ends within 1.5 s, after its ex item fires.
            NEasyTouchTop.BtnClick(102);
            Run(0.2f);
            Assert.Equal(NUA.H_skill01, State(u));
            Assert.True(u.Action.IsSkilling());
            Run(1.5f);
            Assert.Contains(("skill1", UD_Item_Type.ex), fired);
            Assert.False(u.Action.IsSkilling());
        }

        [Fact]
        public void The_joystick_moves_the_controlled_unit()
        {
            var u = Unit(Vector3.zero);
            u._isControl = true;
            new GameObject("cam").AddComponent<NPlayerCamera>()._target = u.transform;
            var joy = new GameObject("touch").AddComponent<ETCJoystick>();
            joy.gameObject.AddComponent<NEasyTouchTop>();
            // A touch start followed by a move of (1, 0) drives the unit along +x. After 1 s it
            // has run between 2 and 10 units, with z unchanged, in the run state.
            joy.onTouchStartMy.Invoke();
            joy.onMove.Invoke(new Vector2(1, 0));
            Run(1f);
            Assert.InRange(u.transform.position.x, 2f, 10f);
            Assert.Equal(0f, u.transform.position.z, 2);
            Assert.Equal(NUA.H_run, State(u));
            // Ending the move and the touch stops the unit where it is and returns it to idle.
            joy.onMoveEnd.Invoke();
            joy.onTouchUp.Invoke();
            var x = u.transform.position.x;
            Run(0.5f);
            Assert.Equal(x, u.transform.position.x, 3);
            Assert.Equal(NUA.H_idle, State(u));
        }

        [Fact]
        public void MoveToPos_walks_to_the_point_and_idles_but_not_during_an_attack()
        {
            var u = Unit(Vector3.zero);
            Run(0.2f);
            // The point (3, 0, 4) is 5 units away. After 2.3 s the unit is within 0.2 of it, no
            // longer moving and idle.
            u.MoveToPos(new Vector3(3, 0, 4));
            Run(0.3f);
            Assert.Equal(NUA.H_run, State(u));
            Run(2f);
            Assert.True(Vector3.Distance(u.transform.position, new Vector3(3, 0, 4)) < 0.2f);
            Assert.False(u.IsMoving);
            Assert.Equal(NUA.H_idle, State(u));

            u._ua.AttackNormal();
            Run(0.1f);
            // During a normal attack, MoveToPos does not start a move.
            u.MoveToPos(new Vector3(-3, 0, 0));
            Run(0.3f);
            Assert.False(u.IsMoving);

            // Planning its own path, a stopped unit walks again at its speed.
            var p = Unit(new Vector3(10, 0, 0));
            // With the nav agent move off and the unit stopped, MoveToPos plans its own path and
            // covers 2.2 units within 1 s.
            p._move.IsNavAgentMove = false;
            p._move.Stop();
            p.MoveToPos(new Vector3(10, 0, 2.2f));
            Run(1f);
            Assert.True(Vector3.Distance(p.transform.position, new Vector3(10, 0, 2.2f)) < 0.1f);
            Assert.False(p.IsMoving);
        }

        [Fact]
        public void Hit_reactions_move_the_unit_through_its_character_controller()
        {
            // The attacker stands 1 unit behind on z, so a back move pushes the target towards +z,
            // to between 0.05 and 2, and it stays grounded.
            var a = Unit(new Vector3(0, 0, -1));
            var u = Unit(Vector3.zero);
            Run(0.2f);
            var attack = _data._data["attack1"]._data.First(i => i.type == UD_Item_Type.attack);
            u._hit.Start_BackMove(a, attack);
            Run(0.5f);
            Assert.InRange(u.transform.position.z, 0.05f, 2f);
            Assert.True(u._cc.isGrounded);

            var z = u.transform.position.z;
            // A back shock pushes the unit further along +z.
            u._hit.Start_BackShock(a, new UD_Item_Base { hitBackShock = 1 });
            Run(0.3f);
            Assert.True(u.transform.position.z > z);

            var fly = _data._data["attack3"]._data.First(i => i.hitFly > 0);
            // Hit-fly uses attack3's flight item. After 0.25 s the unit is airborne and above 0.5;
            // after another 1.5 s it has landed on the ground top at y = 0.
            u._hit.Start_HitFly(a, fly);
            Run(0.25f);
            Assert.True(u._hit.IsAir());
            Assert.True(u.transform.position.y > 0.5f);
            Run(1.5f);
            Assert.False(u._hit.IsAir());
            Assert.Equal(0f, u.transform.position.y, 2);

            // Follow moves the unit with the attacker, so shifting the attacker 2 along x brings
            // the unit to x ≈ 2 within 0.1 s. Clear then ends the reaction.
            u._hit.Start_hitFollow(a.transform, new UD_Item_Base { hitFollow = 1 });
            a.transform.position += new Vector3(2, 0, 0);
            Run(0.1f);
            Assert.Equal(2f, u.transform.position.x, 1);
            u._hit.Clear();
            Assert.False(u._hit.IsAir());

            // Dragged while in the air, the unit lands once the drag ends.
            u._hit.Start_HitFly(a, fly);
            Run(0.25f);
            // A short follow started mid-flight ends within the 2 s, and the unit then falls back
            // to y = 0.
            u._hit.Start_hitFollow(a.transform, new UD_Item_Base { hitFollow = 0.2f });
            Run(2f);
            Assert.False(u._hit.IsAir());
            Assert.Equal(0f, u.transform.position.y, 2);
        }

        [Fact]
        public void NUA_Action_rules_and_NUA_Speed_answer_for_the_units_state()
        {
            var u = Unit(Vector3.zero);
            Run(0.2f);
            var act = u.Action;
            // A unit that has settled may move, attack, use skills, be hit and be pushed back.
            Assert.True(act.CanMove() && act.CanAttackNormal() && act.CanSkill() && act.CanHit());
            Assert.True(act.CanHitBack());
            // NoHitBack on the current idle state blocks push-back, and a 0.5 s no-move time has
            // ended within the next 0.6 s.
            act.AddAction_NoHitBack(NUA.H_idle);
            Assert.False(act.CanHitBack());
            act.AddTime_NotCan_Move(0.5f);
            Assert.False(act.CanMove());
            Run(0.6f);
            Assert.True(act.CanMove());
            // While skill 1 plays, normal attacks and moves are refused.
            u._ua.AttackSkill(1);
            Run(0.2f);
            Assert.True(act.IsSkilling());
            Assert.False(act.CanAttackNormal());
            Assert.False(act.CanMove());

            // The expected animator speeds fit (1 + added speed) × (1 + state speed): 1 × 1.5 =
            // 1.5, then 2 × 1.5 = 3. After AddSpeed(-3) that product would be negative, and the
            // expected speed is 0.1.
            u._ua._speed.AddStateSpeed(NUA.H_skill01, 0.5f);
            Assert.Equal(1.5f, u._ua._ac.speed, 3);
            u._ua._speed.AddSpeed(1f);
            u._ua._speed.ResetCurStateSpeed();
            Assert.Equal(3f, u._ua._ac.speed, 3);
            u._ua._speed.AddSpeed(-3f);
            u._ua._speed.ResetCurStateSpeed();
            Assert.Equal(0.1f, u._ua._ac.speed, 3);
        }
    }
}
