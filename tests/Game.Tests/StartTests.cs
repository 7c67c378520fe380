/*
 * Boots the Boot scene and checks its stages, ResetGame, and loading of the SG_Debug script
 * assembly under two code models. It also checks NCodeM's class cache, NOnline's deadline and
 * NUI_Com's lifecycle delegates. The constructor disposes SCL, and Dispose restores NApp.IsDebug,
 * NConfig._codeModel and MAuto0, because these are static and shared with other tests.
 */
using System.IO;
using System.Linq;
using RENNOTIA;
using SYSALIN;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    public class StartTests : EngineTest
    {
        public StartTests()
        {
            SCL.Dispose();
        }

        public override void Dispose()
        {
            NApp.IsDebug = true;
            NConfig._codeModel = 0;
            MAuto0.Dispose();
            base.Dispose();
        }

        [Fact]
        public void The_boot_scene_runs_every_stage_then_the_game_data()
        {
            SceneManager.LoadScene("Boot");
            Assert.True(RunUntil(Booted));
            Assert.Contains("Log: [NApp] 启动阶段 5/5 完成", Log);
            Assert.NotNull(SessionHelper0._cmdFn);
            // A clean boot logs no entry that starts with "Exception".
            Assert.DoesNotContain(Log, l => l.StartsWith("Exception"));
        }

        [Fact]
        public void ResetGame_disposes_the_bridges_and_boots_again()
        {
            SceneManager.LoadScene("Boot");
            Assert.True(RunUntil(Booted));
            // The hook and the 0.1 s timer are set just before the reset. The reset must clear the
            // hook, and the timer must never fire even though booting again runs many frames.
            // There must also be exactly one SCL component afterwards.
            SCmd0._fn_GetData = id => { };
            int timers = 0;
            NApp._timerG.RunDelay(0.1f, e => timers++);
            Log.Clear();
            NApp.ResetGame();
            Assert.Null(SCmd0._fn_GetData);
            Assert.True(RunUntil(Booted));
            Assert.Equal(0, timers);
            Assert.NotNull(SessionHelper0._cmdFn);
            Assert.Single(NApp.I.GetComponents<SCL>());
        }

        /// <summary>
        /// Picks the most recently written SG_Debug.dll under any build folder. First throws if
        /// none has been built.
        /// </summary>
        static string ScriptDll()
        {
            return Directory.GetFiles(Repo.Root + "/tests/ScriptDll/bin", "SG_Debug.dll", SearchOption.AllDirectories)
                .OrderByDescending(File.GetLastWriteTimeUtc).First();
        }

        /// <summary>Boots with the script assembly built from src/SG_Debug in a copy of the data.</summary>
        internal static void Boot(int codeModel, bool isDebug)
        {
            SCL.Dispose();
            Application.dataPath = Files.CopyAssets();
            // The built assembly is stored as sc/navmesh.ab inside the copied StreamingAssets.
            Files.Write(Application.dataPath + "/StreamingAssets/sc/navmesh.ab", File.ReadAllBytes(ScriptDll()));
            // Both values are static and are restored in Dispose.
            NConfig._codeModel = codeModel;
            NApp.IsDebug = isDebug;
            SceneManager.LoadScene("Boot");
        }

        [Theory]
        [InlineData(2, false)]
        [InlineData(1, true)]
        public void The_script_host_loads_the_script_assembly_and_runs_its_init(int codeModel, bool isDebug)
        {
            Boot(codeModel, isDebug);
            Assert.True(RunUntil(Booted));
            Assert.Equal("SG_Debug", SessionHelper0._cmdFn.Method.DeclaringType.Assembly.GetName().Name);
            // Checks the assembly through the class's ReflectionType, or through GetClassAssembly
            // when GetClass returns null.
            Assert.Equal("SG_Debug", SCL.I.GetClass("SG_Debug.Session")?.ReflectionType.Assembly.GetName().Name ?? SCL.I.GetClassAssembly("SG_Debug.Session").Assembly.GetName().Name);
        }

        [Fact]
        public void NCodeM_resolves_and_caches_classes_and_logs_a_missing_one()
        {
            // The cache is emptied first. Getting the same Type twice shows it is cached. The
            // missing class returns null on both calls, but its error is logged only once.
            NCodeM.Dispose();
            var t = NCodeM.GetCss("SG_Debug.MAuto");
            Assert.Same(t, NCodeM.GetCss("SG_Debug.MAuto"));
            Assert.Null(NCodeM.GetCss("SG_Debug.Nope"));
            Assert.Null(NCodeM.GetCss("SG_Debug.Nope"));
            Assert.Single(Log, l => l.Contains("类不存在：SG_Debug.Nope"));
            // Running MAuto.Init makes the event description lookups return the names checked
            // below.
            NCode.Run_Static("SG_Debug.MAuto", "Init");
            Assert.Equal("Player.E_AreaLogin", SEvent0.GetEventDesC(SEvent0.Player.E_AreaLogin));
            Assert.Equal("S_Kicking", SEvent0.GetEventDes(SEvent0.S_Kicking));
        }

        [Fact]
        public void NOnline_resets_its_deadline_after_it_passes()
        {
            // The deadline starts at Time.time + 50, which is 50 at time 0. At 10 s, Check leaves
            // it at 50. At 51 s it has passed, so Check moves it to 51 + 50 = 101.
            // ResetCounter(false), called from another thread, is expected to take effect once
            // NThread.Update runs at 54 s, giving 104.
            NOnline.ResetCounter(true);
            Assert.Equal(Time.time + 50, NOnline._time);
            Run(10f, 1f);
            NOnline.Check();
            Assert.Equal(50f, NOnline._time);
            Run(41f, 1f);
            NOnline.Check();
            Assert.Equal(Time.time + 50, NOnline._time);
            System.Threading.Tasks.Task.Run(() => NOnline.ResetCounter(false)).Wait();
            Run(3f, 1f);
            NThread.Update();
            Assert.Equal(Time.time + 50, NOnline._time);
        }

        [Fact]
        public void NUI_Com_forwards_its_lifecycle_to_its_delegates()
        {
            // The object is inactive while the component is added, so OnEnable cannot run before
            // the delegates are set. Activating, one step, deactivating and destroying then give
            // the four calls in order.
            var g = new GameObject("c");
            g.SetActive(false);
            var c = g.AddComponent<NUI_Com>();
            var calls = new System.Collections.Generic.List<string>();
            c.Fn_OnEnable = () => calls.Add("enable");
            c.Fn_Update = () => calls.Add("update");
            c.Fn_OnDisable = () => calls.Add("disable");
            c.Fn_OnDestroy = () => calls.Add("destroy");
            g.SetActive(true);
            EngineLoop.Step(0.1f);
            g.SetActive(false);
            Object.DestroyImmediate(g);
            Assert.Equal(new[] { "enable", "update", "disable", "destroy" }, calls);
            Assert.Same(g, c._g);
        }
    }
}
