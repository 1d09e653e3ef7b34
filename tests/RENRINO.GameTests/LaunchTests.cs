using System;
using System.Linq;
using System.Reflection;
using ExcelTable;
using ByteDance.Union;
using RENRINO.Unity.FrameWork;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RENRINO.Tests
{
    /// <summary>
    /// The game starts once a process, as the player starts it. The device is a certified minor, so
    /// the launch stops at the real-name check: what the screen shows there is kept. A start click
    /// as an adult goes on to the game screen, where every game test begins.
    /// </summary>
    internal static class GameStart
    {
        public static string RealNameScreen, GameScreen, LastProgress;
        public static int RealNameChecks, ChecksAfterStart;
        public static bool AgeTipReachedSdk;
        static bool sStarted;

        public static void Run()
        {
            // The loop's context first, so the game's async work isn't started under the runner's.
            EngineLoop.Step();
            if (sStarted) return;
            sStarted = true;
            World.Init();
            LGRealNameService.CertifiedAdult = false;
            EngineLoop.FrameTick += () => LastProgress = Host.Find("LoadProgressStr")?.GetComponent<Text>().text ?? LastProgress;
            Host.CreateFirstScene();
            World.Until(() => Host.Show().Contains("实名认证失败"), 20);
            RealNameScreen = Host.Show();
            RealNameChecks = LGSDKCore.Calls.Count(c => c.StartsWith("CheckDeviceRealName"));
            Host.Click("AgeTip");
            AgeTipReachedSdk = LGSDKCore.Calls.Last().StartsWith("OpenAgeTip");
            LGRealNameService.CertifiedAdult = true;
            Host.Click("Start");
            World.Until(() => Host.Find("WinBattle_1") != null && Host.Find("WinLaunch_1") == null, 20);
            ChecksAfterStart = LGSDKCore.Calls.Count(c => c.StartsWith("CheckDeviceRealName"));
            World.Until(() => Host.Show() is var screen && screen.Contains("Hp: 1450") && screen.Contains("GoldCount: 100000") && screen.Contains("Gold2Count: 100000"), 5);
            GameScreen = Host.Show();
        }
    }

    public class LaunchTests
    {
        public LaunchTests() { GameStart.Run(); }

        [Fact]
        public void Launch_GoesFromMainToTheGameScreen()
        {
            Assert.IsType<Procedure_Game>(FrameWork.ProcedureMgr.CurProcedureState());
            Assert.Equal("进入游戏   (100%)", GameStart.LastProgress);
            var screen = GameStart.GameScreen;
            Assert.Contains("WinTop_1", screen);
            Assert.Contains("WinBattle_1", screen);
            Assert.DoesNotContain("WinLaunch", screen);
            Assert.Contains("Hp: 1450", screen);
            Assert.Contains("GoldCount: 100000", screen);
            Assert.Contains("Gold2Count: 100000", screen);
        }

        [Fact]
        public void RealName_CertifiedMinor_ShowsTipAndStart_AndStartChecksAgain()
        {
            Assert.Contains("实名认证失败", GameStart.RealNameScreen);
            Assert.Contains("Start", GameStart.RealNameScreen);
            Assert.True(GameStart.AgeTipReachedSdk);
            Assert.Equal(GameStart.RealNameChecks + 1, GameStart.ChecksAfterStart);
        }

        [Fact]
        public void Tables_ReadFromTDJson_AndAMissingRowThrows()
        {
            Assert.Equal(0, TD_building.Data(Game.GameDefine.TerrainId).hp);
            Assert.Equal("安装了{0}", TD_warning.Data(107).content);

            var e = Assert.ThrowsAny<Exception>(() => TD_building.Data(9999));
            Assert.Equal("表<TD_building>没有Key<9999>的数据", e.Message);
            Assert.Null(TD_building.DataOrNull(9999));
        }

        [Fact]
        public void Offline_ShowsTheTipAndQuitsAfterItsWait()
        {
            Application.ReachabilityOverride = NetworkReachability.NotReachable;
            try
            {
                typeof(Procedure_SDK).GetMethod("CheckNet", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(new Procedure_SDK(), null);

                Assert.True(World.Until(() => Host.Show().Contains("网络未连接"), 2));
                Assert.False(EngineLoop.IsQuitting);
                Assert.True(World.Until(() => EngineLoop.IsQuitting, 5));
            }
            finally
            {
                // A quit stops the time tasks for good (FrameWork's OnApplicationQuit); the tests
                // after this one in the process need them, so once the old polling pass has seen
                // the stop, polling is started again.
                Application.ReachabilityOverride = null;
                EngineLoop.RunFor(0.05f);
                var timeTask = typeof(RENRINO.Core.TimeTask.TimeTask).Assembly.GetType("RENRINO.Core.TimeTask.TimeTaskController");
                timeTask.GetField("sIsRunning", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, true);
                timeTask.GetMethod("RunAction", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
            }
        }
    }
}
