/*
 * Ad manager that supplies an SDK-backed reward video player and, on Init, switches it on or off
 * from the launch setting.
 */
using RENRINO.Unity.Project.AD;
using Game.Managers.SDKAdPlayer;

namespace Game.Managers
{
    public class GameADManager:Ad,RENRINO.Unity.FrameWork.LeftCycle.IInit
    {
        public void Init()
        {
            RewardAdPlayer.IsOpen = GameFrameWork.LaunchMgr.IsOpenAd;
        }

        protected override VideoAdPlayer RewardAdPlayer { get; } = new SDKRewardAdPlayer();

    }
}
