/*
 * Checks how unit data is loaded and read. NUnitDataM turns a unit's XML into NUnitData, either
 * from the text assets or, with NConfig.AB_Unit set to 1, from zipped bundles under
 * StreamingAssets, and it caches the result. The action library, behavior trees and animation
 * clips load through their own managers, and NUA plays the hero's animator. Loads finish through
 * callbacks, so each test steps the engine with RunUntil until its callback has run. The
 * constructor and Dispose both clear the unit cache, and Dispose returns AB_Unit to 0, so no test
 * sees another test's cached data or load mode.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using RENNOTIA;
using SYSALIN;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class UnitDataTests : EngineTest
    {
        public UnitDataTests()
        {
            // Creates the NApp object carrying NRes_LoadM before any load is started.
            new GameObject("NApp").AddComponent<NRes_LoadM>();
            NUnitDataM.Dispose();
        }

        public override void Dispose()
        {
            NConfig.AB_Unit = 0;
            NUnitDataM.Dispose();
            base.Dispose();
        }

        /// <summary>
        /// Asks NUnitDataM for a unit and steps the engine until the callback has stored the
        /// result.
        /// </summary>
        static NUnitData Load(string name)
        {
            NUnitData got = null;
            NUnitDataM.Get(name, e => got = e);
            Assert.True(RunUntil(() => got != null));
            return got;
        }

        /// <summary>
        /// Holds the expected values of the hero file and is shared by the text and bundle loads,
        /// so both paths are shown to give the same data. Move speed is 6 / 30 × 30 = 6. acID 1 has
        /// range 4, while the unconfigured acID 99 yields 2.
        /// </summary>
        static void CheckHero(NUnitData d)
        {
            Assert.Equal(6f / 30 * 30, d.GetMoveSpeed(), 3);
            Assert.Equal(3, d._normalAttackMax);
            Assert.Equal(("arm_r", 0.5f), (d._Arm1, d._LoseArm));
            Assert.Equal("attack2", d.GetByAcID(102).name);
            Assert.Equal(4f, d.GetAttackRangeByAcID(1));
            Assert.Equal(2f, d.GetAttackRangeByAcID(99));
            Assert.Equal(NUA.H_attack1_1, d._actionSpeeds.Single().K);
            Assert.Equal(new[] { NUA.H_skill01 }, d._skillCanBreaks);
            Assert.Equal(new[] { NUA.H_attack1_1 }, d._actionCanRotates);
            Assert.Equal(new[] { NUA.H_skill01 }, d._actionCanMoves);
            // attack3's second item carries exactly one nested move item, and its hit-fly item has
            // a 0.5 s flight time.
            var a3 = d._data["attack3"];
            var nested = (UD_Item_move)a3._data[1]._ex.Single();
            Assert.Equal(0.5f, nested.move);
            Assert.Equal(0.5f, a3._data.First(i => i.hitFly > 0).hitFly_time);
        }

        [Fact]
        public void NUnitDataM_loads_and_caches_a_unit_from_text_or_from_a_bundle()
        {
            // Decimals in the unit files are read alike whatever the machine's culture.
            var culture = System.Globalization.CultureInfo.CurrentCulture;
            // German culture writes decimals with a comma, so a culture-dependent parse would
            // misread the file. The finally block restores the culture even if Load throws.
            System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            NUnitData d;
            try { d = Load("hero"); }
            finally { System.Globalization.CultureInfo.CurrentCulture = culture; }
            CheckHero(d);
            // The second Load returns the cached instance. The hero file also produces the logged
            // error about its attack range.
            Assert.Same(d, Load("hero"));
            Assert.Contains(Log, l => l.StartsWith("Error: hero 未配置攻击距离"));

            // Clears the cache and NRes, points dataPath at a copy of the assets and writes three
            // zipped bundles there. Once AB_Unit is 1, the next Load must read from them.
            NUnitDataM.Dispose();
            var data = Files.CopyAssets();
            Application.dataPath = data;
            NRes.Dispose();
            Files.Write(data + "/StreamingAssets/u/unitxml.ab", Files.Zip(("hero.xml", File.ReadAllBytes(Repo.Assets + "/Resources/Unit/Xml/hero.xml"))));
            Files.Write(data + "/StreamingAssets/u/unitxmlac.ab", Files.Zip(("AC_Com.xml", File.ReadAllBytes(Repo.Assets + "/Resources/Unit/Xml/AC_Com.xml"))));
            Files.Write(data + "/StreamingAssets/u/ani/hero.ab", Files.Zip(("skill1.anim", Files.Utf8("length=1.5"))));
            NConfig.AB_Unit = 1;
            CheckHero(Load("hero"));

            UD_Action lib = null;
            // The first Get starts loading the Com library. The second, made after the library is
            // in, has no callback. The third delivers skill9 with acID 9 and range 5.
            UD_AC_M.Get("Com/skill9");
            Assert.True(RunUntil(() => UD_AC_M._data.ContainsKey("Com")));
            UD_AC_M.Get("Com/skill9");
            UD_AC_M.Get("Com/skill9", e => lib = e);
            Assert.True(RunUntil(() => lib != null));
            Assert.Equal((9, 5f), (lib.acID, lib.range));
            AnimationClip clip = null;
            // The clip is read from the hero animation bundle written above, whose only entry has
            // length 1.5.
            UD_Clip.Get(lib, c => clip = c);
            Assert.True(RunUntil(() => clip != null));
            Assert.Equal(1.5f, clip.length);
        }

        [Fact]
        public void UD_Action_reads_every_item_type_and_its_action_id()
        {
            var doc = new XmlDocument();
            doc.Load(Repo.Assets + "/Resources/Unit/Xml/hero.xml");
            var types = new HashSet<UD_Item_Type>();
            var ids = new Dictionary<string, int>();
            foreach (XmlNode n in doc.SelectSingleNode("/Root/Actions").ChildNodes)
            {
                var a = UD_Action.ToInfo(n);
                // ToInfo returns null for nodes it does not turn into actions, and those nodes are
                // skipped.
                if (a == null) continue;
                ids[a.name] = a.acID;
                foreach (var i in a._data) types.Add(i.type);
                if (a.name == "skill1")
                {
                    // After InitDatas, skill1 ends with CanNextSkill0, showArm and SkillEnd0, its
                    // items are in time order, its total time is 1.5 and it can break.
                    a.InitDatas();
                    Assert.Equal(new[] { UD_Item_Type.CanNextSkill0, UD_Item_Type.showArm, UD_Item_Type.SkillEnd0 }, a._data.Skip(a._data.Count - 3).Select(i => i.type));
                    Assert.True(a._data.Select(i => i.time).SequenceEqual(a._data.Select(i => i.time).OrderBy(t => t)));
                    Assert.Equal(1.5f, a.frameTotalTime);
                    Assert.True(a.canBreak);
                }
            }
            // Across all its actions, the hero file uses each of the 11 item types, values 0 to
            // 10.
            Assert.Equal(Enumerable.Range(0, 11).Select(i => (UD_Item_Type)i), types.OrderBy(t => t));
            Assert.Equal((101, 103, 1, 0), (ids["attack1"], ids["attack3"], ids["skill1"], ids["idle"]));
            // Item 2 of attack1 is a move item that starts at 0.1 s and moves for 0.2 s.
            var mv = (UD_Item_move)UD_Action.ToInfo(doc.SelectSingleNode("/Root/Actions/Action[@name='attack1']"))._data[2];
            Assert.Equal((0.1f, 0.2f), (mv.time, mv._moveTime));
        }

        [Fact]
        public void VALRETEC_trees_and_clips_load_once_and_clips_get_their_start_and_end_events()
        {
            BehaviorDesigner.Runtime.ExternalBehaviorTree tree = null;
            UD_VALRETEC.Get("hero", t => tree = t);
            Assert.True(RunUntil(() => tree != null));
            // A tree requested again comes back as the same instance.
            UD_VALRETEC.Get("hero", t => Assert.Same(tree, t));
            var d = Load("hero");
            AnimationClip clip = null;
            UD_Clip.Get(d._data["attack1"], c => clip = c);
            Assert.True(RunUntil(() => clip != null));
            var events = clip.events.Select(e => (e.functionName, e.stringParameter, e.time)).ToList();
            // Loading the clip adds an AniStart event at 0.01 s and an AniEnd event at 1 s, both
            // naming the action.
            Assert.Contains(("AniStart", "attack1", 0.01f), events);
            Assert.Contains(("AniEnd", "attack1", 1f), events);
            // A second request returns the cached clip and does not add the start and end events
            // again.
            UD_Clip.Get(d._data["attack1"], c => Assert.Same(clip, c));
            Assert.Equal(events.Count, clip.events.Length);
        }

        /// <summary>An object with the animator of the hero's controller and an NUA driving it.</summary>
        static NUA Animated()
        {
            NUA.InitNUA();
            var g = Object.Instantiate(Prefab.Parse("model", ". Animator NUA Animator.runtimeAnimatorController=res:Unit/Ani/hero"));
            var ua = g.GetComponent<NUA>();
            ua._ac = g.GetComponent<Animator>();
            return ua;
        }

        /// <summary>
        /// Steps the engine, then runs the NUA's own update once. The tests call this update by
        /// hand after each step.
        /// </summary>
        static void Frame(NUA ua, float dt = 0.1f) { EngineLoop.Step(dt); ua.Update_NUA(); }

        [Fact]
        public void NUA_plays_cross_fades_keeps_loops_pairs_hits_and_returns_to_idle()
        {
            var ua = Animated();
            ua.Ac_Play(NUA.H_idle);
            Frame(ua);
            Frame(ua, 0.5f);
            // Playing idle again while idle does not restart it: after 0.6 s its normalized time
            // is still above 0.5.
            ua.Ac_Play(NUA.H_idle);
            Frame(ua);
            Assert.Equal(NUA.H_idle, ua._ac.GetCurrentAnimatorStateInfo(0).fullPathHash);
            Assert.True(ua._ac.GetCurrentAnimatorStateInfo(0).normalizedTime > 0.5f);

            // During the 0.2 s fade, attack1_1 is the next state, and 0.3 s later it is the
            // current state.
            ua.Ac_CrossFade(NUA.H_attack1_1, 0.2f);
            Frame(ua, 0.01f);
            Assert.Equal(NUA.H_attack1_1, ua._ac.GetNextAnimatorStateInfo(0).fullPathHash);
            Frame(ua, 0.3f);
            Assert.Equal(NUA.H_attack1_1, ua._ac.GetCurrentAnimatorStateInfo(0).fullPathHash);

            ua.Ac_Play(NUA.H_hit1);
            Frame(ua);
            Frame(ua, 0.3f);
            ua.Ac_Play(NUA.H_hit2);
            Frame(ua);
            Assert.Equal(NUA.H_hit2, ua._ac.GetCurrentAnimatorStateInfo(0).fullPathHash);
            // hit2 plays after hit1, and AcIsSameOrC still accepts hit1 for it.
            Assert.True(ua.AcIsSameOrC(ref NUA.H_hit1, ua._ac.GetCurrentAnimatorStateInfo(0)));
            // Fifteen 0.1 s frames, 1.5 s in all, bring the hit back to idle.
            for (int i = 0; i < 15; i++) Frame(ua);
            Assert.Equal(NUA.H_idle, ua._ac.GetCurrentAnimatorStateInfo(0).fullPathHash);
        }
    }
}
