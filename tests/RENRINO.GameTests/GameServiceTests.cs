/*
 * Checks three services of the started game: reward-ad callbacks, reports sent to both the SDK
 * event list and the Unity log, and muting of effect sounds. Each test first calls GameStart.Run,
 * which starts the game only on its first call.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using ByteDance.Union;
using ExcelTable;
using LightGameSDK.Ad;
using RENRINO.Unity.FrameWork;
using RENRINO.Unity.Project.AD;
using RENRINO.Unity.Project.Audio.Agent;
using RENRINO.Unity.Project.Audio.Group;
using RENRINO.Unity.Project.Report;
using UnityEngine;
using Xunit;

namespace RENRINO.Tests
{
    public class GameServiceTests
    {
        /// <summary>
        /// Payload for a custom report; its two fields must appear as JSON keys in the recorded
        /// event.
        /// </summary>
        public class Purchase : IReporter.IData { public int item; public int count; }

        /// <summary>The game started as the player starts it: its managers, and the SDK Procedure_SDK made.</summary>
        private static void Start() => GameStart.Run();

        [Fact]
        public void RewardOnlyAfterAVerifiedFinish()
        {
            Start();
            var closes = new List<bool>();
            var skips = 0;
            // Fresh ad data for each watch, recording every close flag and counting skips.
            VideoAdData Ad() => new VideoAdData(1) { OnClose = closes.Add, OnSkip = () => skips++ };
            GameFrameWork.ADManager.LoadRewardAd();
            GameFrameWork.ADManager.WatchRewardAd(Ad());
            GameFrameWork.ADManager.WatchRewardAd(Ad()); // a tap within 300 ms is dropped
            Thread.Sleep(300);
            // The first watch closed with true and the immediate second tap was dropped; after the
            // wait, the third ad is made to be skipped, so it closes with false and counts one
            // skip.
            LGAbsRewardVideoAd.NextShowSkipped = true;
            GameFrameWork.ADManager.WatchRewardAd(Ad()); // shows the ad reloaded at the close
            Assert.Equal(new[] { true, false }, closes);
            Assert.Equal(1, skips);
        }

        [Fact]
        public void ReportsReachDebugReporterAndSdkAnalytics()
        {
            Start();
            var logs = new List<string>();
            Application.LogCallback onLog = (text, _, _) => logs.Add(text);
            Application.logMessageReceived += onLog;
            // The count before this test's reports, so Skip compares only the events added here.
            var events = LGSDKCore.Events.Count;
            var report = GameFrameWork.ReportMgr;
            report.ReportGameEnterProcedure(9001, "Test");
            report.ReportUserRegister("u1", "Pilot", 1000000);
            report.ReportUserLogin("u1", "Pilot", 1000000);
            // Logout at 1065500 after login at 1000000 gives 65500; the expected online time of 65
            // is that figure in thousands with the fraction cut off.
            report.ReportUserLogout(1065500);
            report.ReportCustom("shop_buy", new Purchase { item = 2, count = 3 });
            Application.logMessageReceived -= onLog;
            Assert.Equal(new[]
            {
                ("ohayoo_game_init", "{\"initid\":9001,\"initname\":\"Test\",\"initresult\":1}"),
                ("ohayoo_game_login", "{\"username\":\"Pilot\"}"),
                ("ohayoo_game_logout", "{\"onlinetime\":65}"),
                ("shop_buy", "{\"item\":2,\"count\":3}"),
            }, LGSDKCore.Events.Skip(events));
            // Each check expects exactly one matching log line, so a report logged twice would
            // fail.
            Assert.Single(logs, l => l.Contains("procedureKey:9001"));
            Assert.Single(logs, l => l.Contains("用户注册<userId:u1>"));
            Assert.Single(logs, l => l.Contains("<customEventKey:shop_buy><customEventValueJson:{\"item\":2,\"count\":3}>"));
        }

        [Fact]
        public void EffectPlaysItsClipAndIsSilentWhenMuted()
        {
            Start();
            var audio = FrameWork.AudioMgr;
            audio.SetEffectIsMute(false);
            var id = audio.PlayEffect(TC_audio.EmitLaserBullet);
            SoundAgent Agent() => SoundGroup.GetGroup(id)?.SoundAgentSet.First(a => a.SoundId == id);
            // Waits until the agent is playing with a clip of nonzero length, meaning the clip has
            // loaded.
            Assert.True(World.Until(() => Agent()?.State == SoundAgent.EnumSoundAgentState.ePlaying && Agent().Length > 0, 2));
            Assert.False(Agent().MuteInSoundGroup);
            audio.SetEffectIsMute(true);
            // Muting reaches the agent that is already playing; effects are unmuted again at the
            // end for later tests.
            Assert.True(Agent().MuteInSoundGroup);
            audio.SetEffectIsMute(false);
        }
    }
}
