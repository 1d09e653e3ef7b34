/*
 * Checks that the music toggle in the settings window mutes background music, is saved, and is
 * read back when C_Global starts. Window 5 is opened and closed through UIMgr, and each returned
 * promise is waited on with a limit of 5.
 */
using System.Reflection;
using RENRINO.Core.Promise;
using RENRINO.Unity.AutoGenerate;
using RENRINO.Unity.FrameWork;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static MVC;

namespace RENRINO.Tests
{
    public class SettingTests
    {
        static void Wait(Promise p) => Assert.True(World.Until(() => p.IsCompleted, 5));

        static Toggle OpenMusicToggle()
        {
            Wait(FrameWork.UIMgr.Open((int)EnumWindowKey.eWinSetting));
            // The behaviour is looked up by window key 5, the same key passed to Close.
            return FrameWork.UIMgr.GetWindowViewBehavior<WinSettingBehaviour>(5).Toggle_BGMToggle;
        }

        [Fact]
        public void MusicToggleIsSavedAndAppliedAtNextStart()
        {
            GameStart.Run();
            var toggle = OpenMusicToggle();
            bool mute = toggle.isOn;                     // "on" plays the music: a click mutes it
            PointerDriver.Click(toggle.gameObject);
            Assert.Equal(mute, FrameWork.AudioMgr.GetBackgroundIsMuteGroup());
            Wait(FrameWork.UIMgr.Close(5));

            // The next start: audio and model in the other state until C_Global's start reads the saves back.
            FrameWork.AudioMgr.SetBackgroundIsMute(!mute);
            GetModel<M_Global>().IsBGMMute = !mute;
            PlayerPrefs.Reload();
            // Calls the private OnInit by reflection after reloading the preferences, as the next
            // start would, so the saved value must undo the state set just before.
            Wait((Promise)typeof(C_Global).GetMethod("OnInit", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(GetControl<C_Global>(), null));
            Assert.Equal(mute, FrameWork.AudioMgr.GetBackgroundIsMuteGroup());
            Assert.Equal(!mute, OpenMusicToggle().isOn);
            Wait(FrameWork.UIMgr.Close(5));
            // Leaves music unmuted so later tests start from the default.
            GetControl<C_Global>().SetIsBGMMute(false);
        }
    }
}
