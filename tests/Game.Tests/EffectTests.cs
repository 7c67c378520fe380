/*
 * xUnit tests for the effect scripts. They cover pooled effects that hide and park themselves
 * after a delay, components that forward Unity messages and trigger contacts to delegates, a
 * camera-relative position adjustment, and the exploder. Each test builds its objects in code and
 * advances frames with EngineLoop.Step or Run before asserting state. NRecycleMe and NEffectPosFix
 * hold static state, which the tests reset first.
 */
using System.Collections.Generic;
using System.Linq;
using PigeonCoopToolkit.Effects.Trails;
using SYSALIN;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class EffectTests : EngineTest
    {
        [Fact]
        public void A_pooled_effect_recycles_itself_and_the_next_GetNew_reuses_it()
        {
            // Clears the shared pool so an earlier test cannot hand back a recycled object. The
            // prefab text gives the root an NRecycleMe with a 0.5 s _delayTime and a trail child,
            // whose material is set before spawning.
            NRecycleMe.Dispose();
            var prefab = Prefab.Parse("hitFx", ". NRecycleMe NRecycleMe._delayTime=0.5\ntrail TrailRenderer_Base\n");
            var shader = Shader.Find("Trail");
            prefab.GetComponentInChildren<TrailRenderer_Base>().TrailData.TrailMaterial = new Material(shader);
            var fx = NRecycleMe.GetNew(prefab, "hitFx", new Vector3(1, 0, 0), Quaternion.identity);
            Assert.NotNull(fx.GetComponent<NObjData>());
            // At 0.3 s the effect is still shown. At 0.6 s it is past 0.5 s, so it is hidden and
            // parked under NRecycleMe._temp. The next GetNew for the same key returns that object,
            // shown at the new position; a further call, with none free, makes a new one.
            Run(0.3f);
            Assert.True(fx.activeSelf);
            Run(0.3f);
            Assert.False(fx.activeSelf);
            Assert.Same(NRecycleMe._temp, fx.transform.parent);
            var again = NRecycleMe.GetNew(prefab, "hitFx", new Vector3(5, 0, 0), Quaternion.identity);
            Assert.Same(fx, again);
            Assert.True(again.activeSelf);
            Assert.Equal(new Vector3(5, 0, 0), again.transform.position);
            Assert.NotSame(fx, NRecycleMe.GetNew(prefab, "hitFx", Vector3.zero, Quaternion.identity));
        }

        [Fact]
        public void Effect_hooks_forward_their_messages_to_their_delegates()
        {
            var calls = new List<string>();
            var g = new GameObject("fx");
            // Starting inactive lets SetActive(true) deliver the enable message after the
            // delegates are set. DestroyImmediate then yields disable before destroy.
            g.SetActive(false);
            var com = g.AddComponent<NEffect_Com>();
            com.Fn_OnEnable = () => calls.Add("enable");
            com.Fn_Update = () => calls.Add("update");
            com.Fn_OnDisable = () => calls.Add("disable");
            com.Fn_OnDestroy = () => calls.Add("destroy");
            g.SetActive(true);
            EngineLoop.Step(0.02f);
            Object.DestroyImmediate(g);
            Assert.Equal(new[] { "enable", "update", "disable", "destroy" }, calls);

            var shot = new GameObject("shot");
            // With Unity's default sphere radius 0.5 and box size 1, a box at x = 3 spans 2.5 to
            // 3.5 and misses the sphere. At x = 0.5 it spans 0 to 1 and overlaps, so the trigger
            // delegate receives the box.
            shot.AddComponent<SphereCollider>().isTrigger = true;
            var col = shot.AddComponent<NEffect_Com_Collider>();
            Collider entered = null;
            col.Fn_OnTriggerEnter = c => entered = c;
            var target = new GameObject("target");
            target.transform.position = new Vector3(3, 0, 0);
            var box = target.AddComponent<BoxCollider>();
            EngineLoop.Step(0.02f);
            Assert.Null(entered);
            target.transform.position = new Vector3(0.5f, 0, 0);
            EngineLoop.Step(0.02f);
            Assert.Same(box, entered);
        }

        [Fact]
        public void NEffectPosFix_moves_a_point_toward_the_camera()
        {
            var cam = new GameObject("cam") { tag = "MainCamera" };
            cam.AddComponent<Camera>();
            cam.transform.position = new Vector3(0, 0, -10);
            // _efP is set to null so Init rebuilds from this camera at z = -10. From the origin,
            // the default call gives z = -2.5 with x unchanged; with 4 as the second argument it
            // gives z = -4.
            NEffectPosFix._efP = null;
            NEffectPosFix.Init();
            var p = NEffectPosFix.GetPos(Vector3.zero);
            Assert.Equal(-2.5f, p.z, 3);
            Assert.Equal(0f, p.x, 3);
            Assert.Equal(-4f, NEffectPosFix.GetPos(new Vector3(0, 0, 0), 4).z, 3);
        }

        [Fact]
        public void NExploder_explodes_an_object_at_a_position()
        {
            var ex = new GameObject("exploder").AddComponent<NExploder>();
            var wall = new GameObject("wall");
            wall.transform.position = new Vector3(2, 0, 0);
            // Run places the NExploder at the hit point and hides the wall. It leaves four
            // wall_fragment root objects, all above y = 0 after one 0.1 s frame.
            NExploder.Run(wall, new Vector3(1, 0, 0));
            Assert.Equal(new Vector3(1, 0, 0), ex.transform.position);
            Assert.False(wall.activeSelf);
            var parts = UnityEngine.SceneManagement.SceneManager.GetActiveScene().GetRootGameObjects().Where(g => g.name == "wall_fragment").ToList();
            Assert.Equal(4, parts.Count);
            EngineLoop.Step(0.1f);
            Assert.All(parts, f => Assert.True(f.transform.position.y > 0));
        }
    }
}
