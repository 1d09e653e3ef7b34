/*
 * Launch screen that shows each startup stage as a message and a progress bar, then offers a start
 * button. Each stage arrives as an eRefreshLoadProgressMsg event; its table entry sets the label
 * text and tweens the bar fill. An eShowStartGameButton event carries a callback, which is stored
 * while the bar is hidden and the button is shown. Clicking start hides the button, brings the bar
 * back and calls the stored callback. The age-tip button asks the SDK manager to open the age tip.
 */
using RENRINO.Core.Promise;
using RENRINO.Unity.FrameWork;
using RENRINO.Unity.Project.UI;
using RENRINO.Unity.Project.UI.View;
using RENRINO.Unity.SDK;
using static DG.Tweening.DOTweenModuleUI;

[RegisterWindow((int)EnumWindowKey.eWinLaunch, "Prefabs/Windows/WinLaunch", (uint)EnumWindowLayerKey.eFullScreen)]
public class WinLaunch : WindowView<RENRINO.Unity.AutoGenerate.WinLaunchBehaviour>
{
    /// <summary>
    /// One stage's label text and its bar fill fraction, from 0 to 1.
    /// </summary>
    private class LaunchProgress
    {
        public string msg;
        public float progress;
    }

    /// <summary>
    /// Keyed by stage; fractions step by 0.05 from 0.1 at SDK init up to 1 at entering the game.
    /// </summary>
    System.Collections.Generic.Dictionary<EnumLaunchProgress, LaunchProgress> mLaunchProgressMsg;

    public WinLaunch()
    {
        // The dictionary indexer is used on every progress event, so any stage sent without an
        // entry here throws KeyNotFoundException.
        mLaunchProgressMsg = new System.Collections.Generic.Dictionary<EnumLaunchProgress, LaunchProgress>()
        {
            { EnumLaunchProgress.eBeginSDKInit, new LaunchProgress() { msg = "开始SDK初始化", progress = 0.1f } },
            { EnumLaunchProgress.eEndSDKInit, new LaunchProgress() { msg = "结束SDK初始化", progress = 0.15f } },
            { EnumLaunchProgress.eBeginCheckRemoteRes, new LaunchProgress() { msg = "开始检测远程资源", progress = 0.2f } },
            { EnumLaunchProgress.eEndCheckRemoteRes, new LaunchProgress() { msg = "结束检测远程资源", progress = 0.25f } },
            { EnumLaunchProgress.eBeginLoadRemoteRes, new LaunchProgress() { msg = "开始加载远程资源", progress = 0.3f } },
            { EnumLaunchProgress.eEndLoadRemoteRes, new LaunchProgress() { msg = "结束加载远程资源", progress = 0.35f } },
            { EnumLaunchProgress.eBeginLocalSerialization, new LaunchProgress() { msg = "开始加载序列化数据", progress = 0.4f } },
            { EnumLaunchProgress.eEndLoadSerialization, new LaunchProgress() { msg = "结束加载序列化数据", progress = 0.45f } },
            { EnumLaunchProgress.eBeginLogin, new LaunchProgress() { msg = "开始登录", progress = 0.5f } },
            { EnumLaunchProgress.eEndLogin, new LaunchProgress() { msg = "结束登录", progress = 0.55f } },
            { EnumLaunchProgress.eBeginCheckRealName, new LaunchProgress() { msg = "开始检测实名认证", progress = 0.6f } },
            { EnumLaunchProgress.eEndCheckRealName, new LaunchProgress() { msg = "结束检测实名认证", progress = 0.65f } },
            { EnumLaunchProgress.eBeginCheckUserInfo, new LaunchProgress() { msg = "开始检测用户信息", progress = 0.7f } },
            { EnumLaunchProgress.eEndCheckUserInfo, new LaunchProgress() { msg = "结束检测用户信息", progress = 0.75f } },
            { EnumLaunchProgress.eBeginCacheGameData, new LaunchProgress() { msg = "开始缓存游戏数据", progress = 0.8f } },
            { EnumLaunchProgress.eEndCacheGameData, new LaunchProgress() { msg = "结束缓存游戏数据", progress = 0.85f } },
            { EnumLaunchProgress.eBeginCacheResources, new LaunchProgress() { msg = "开始缓存游戏资源", progress = 0.9f } },
            { EnumLaunchProgress.eEndCacheResources, new LaunchProgress() { msg = "结束缓存游戏资源", progress = 0.95f } },
            { EnumLaunchProgress.eEnterGame, new LaunchProgress() { msg = "进入游戏", progress = 1f } },
        };
    }

    protected override Promise OnLoad()
    {
        // Starting state: start button hidden, empty progress bar visible.
        Behavior.Button_Start.gameObject.SetActive(false);
        Behavior.Image_LoadProgressBg.gameObject.SetActive(true);
        Behavior.Image_LoadProgress.fillAmount = 0;
        return Promise.Resolve();
    }

    protected override void OnRegisterEvent()
    {
        Behavior.Button_Start.onClick.AddListener(OnClickStart);
        Behavior.Button_AgeTip.onClick.AddListener(OnClickAgeTip);

        FrameWork.EventMgr.On<EnumLaunchProgress>(EnumUIEvent.eRefreshLoadProgressMsg, HandlerRefreshLoadProgressMsg);
        FrameWork.EventMgr.On<System.Action>(EnumUIEvent.eShowStartGameButton, HandlerShowStartButton);
    }

    protected override void OnUnregisterEvent()
    {
        Behavior.Button_Start.onClick.RemoveListener(OnClickStart);
        Behavior.Button_AgeTip.onClick.RemoveListener(OnClickAgeTip);
        FrameWork.EventMgr.Off(this);
    }

    private void OnClickStart()
    {
        Behavior.Button_Start.gameObject.SetActive(false);
        Behavior.Image_LoadProgressBg.gameObject.SetActive(true);
        // If start is clicked before any callback has arrived, nothing is invoked.
        mOnClick?.Invoke();
    }

    private void OnClickAgeTip()
    {
        GameFrameWork.SDKMgr.Run<Ohayoo>(sdk =>
        {
            sdk.PrivacyPolicy.OpenAgeTip(null, null);
        });
    }
    private System.Action mOnClick;
    private void HandlerRefreshLoadProgressMsg(EnumLaunchProgress progress)
    {
        var launchProgress = mLaunchProgressMsg[progress];
        // The fraction is shown as a percentage, so 0.5 displays as (50%).
        Behavior.Text_LoadProgressStr.text = $"{launchProgress.msg}   ({launchProgress.progress * 100f}%)";
        // A 0.2-second DOTween tween from the current fill, so quick stages blend into each other
        // rather than jumping.
        Behavior.Image_LoadProgress.DOFillAmount(launchProgress.progress, 0.2f);
    }

    private void HandlerShowStartButton(System.Action clickCb)
    {
        // Only the latest callback is kept; a later event replaces it.
        mOnClick = clickCb;
        Behavior.Button_Start.gameObject.SetActive(true);
        Behavior.Image_LoadProgressBg.gameObject.SetActive(false);
    }

    private void OnShowAgeTip()
    {
        GameFrameWork.SDKMgr.Run<Ohayoo>(sdk =>
        {
            sdk.PrivacyPolicy.OpenAgeTip(null, null);
        });
    }
}
