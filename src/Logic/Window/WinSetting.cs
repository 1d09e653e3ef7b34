/*
 * A settings popup registered as a single instance in the pop layer. On load its two toggles show
 * the inverse of the global model's mute flags. Changing a toggle writes the inverse back through
 * the global controller. The close button closes the window by its key, and the privacy button
 * calls into the SDK. Listeners are added and removed in matching pairs.
 */
using RENRINO.Unity.AutoGenerate;
using RENRINO.Unity.FrameWork;
using RENRINO.Unity.Project.UI;
using RENRINO.Unity.Project.UI.View;
using RENRINO.Unity.SDK;
using static GameFrameWork;

namespace Logic.Window
{
    [RegisterWindow((int)EnumWindowKey.eWinSetting, "Prefabs/Windows/WinSetting", (uint)EnumWindowLayerKey.ePop, EnumWindowGroup.eLevel3, EnumWindowCreateMode.Singleton)]
    public class WinSetting : WindowView<WinSettingBehaviour>
    {
        /// <summary>
        /// Both properties look up the controller and model again on each access.
        /// </summary>
        private C_Global C_Global => MVC.GetControl<C_Global>();
        private M_Global M_Global => MVC.GetModel<M_Global>();

        protected override RENRINO.Core.Promise.Promise OnLoad()
        {
            // A toggle that is on means sound on, hence the negation. If listeners are already
            // attached, this assignment can raise onValueChanged, and the handler would write back
            // the same mute value.
            Behavior.Toggle_BGMToggle.isOn = !M_Global.IsBGMMute;
            Behavior.Toggle_EffectToggle.isOn = !M_Global.IsEffectMute;
            return base.OnLoad();
        }

        protected override void OnRegisterEvent()
        {
            Behavior.Button_Close.onClick.AddListener(OnCloseClickHandler);
            Behavior.Button_PrivacyPolicy.onClick.AddListener(OnPrivacyPolicyClickHandler);

            Behavior.Toggle_BGMToggle.onValueChanged.AddListener(OnBGMToggleChangeHandler);
            Behavior.Toggle_EffectToggle.onValueChanged.AddListener(OnEffectToggleChangeHandler);
        }

        protected override void OnUnregisterEvent()
        {
            // Method-group delegates for the same method and instance compare equal, so each
            // RemoveListener finds the listener added earlier.
            Behavior.Button_Close.onClick.RemoveListener(OnCloseClickHandler);
            Behavior.Button_PrivacyPolicy.onClick.RemoveListener(OnPrivacyPolicyClickHandler);

            Behavior.Toggle_BGMToggle.onValueChanged.RemoveListener(OnBGMToggleChangeHandler);
            Behavior.Toggle_EffectToggle.onValueChanged.RemoveListener(OnEffectToggleChangeHandler);
        }

        private void OnCloseClickHandler()
        {
            // Must match the key in RegisterWindow above.
            FrameWork.UIMgr.Close((int)EnumWindowKey.eWinSetting);
        }

        private void OnPrivacyPolicyClickHandler()
        {
            // Runs the lambda against the SDK of that type, passing null for both arguments of the
            // privacy call.
            SDKMgr.Run<Ohayoo>(
                (sdk) =>
                {
                    sdk.PrivacyPolicy.OpenPrivacyPolicySetting(null, null);
                }
            );
        }

        /// <summary>
        /// Inverts again: unchecked sets BGM mute to true.
        /// </summary>
        private void OnBGMToggleChangeHandler(bool isToggle)
        {
            C_Global.SetIsBGMMute(!isToggle);
        }

        private void OnEffectToggleChangeHandler(bool isToggle)
        {
            C_Global.SetIsEffectMute(!isToggle);
        }
    }
}
