// Stand-in for the Ohayoo SDK age-tip and personal-privacy-settings pages (SDK not available here; no page is drawn).
namespace ByteDance.Union.AgeLevel
{
    using System;

    public class LGAgeLevelService
    {
#pragma warning disable CS0067 // raised by the real page when it opens/closes; no page is shown here
        public event Action OnShow;
        public event Action OnClose;
#pragma warning restore CS0067

        public void OpenAgeTip() => LGSDKCore.Log("OpenAgeTip()");
    }
}

namespace ByteDance.Union.PersonalPrivacySetting
{
    using System;

    public class LGPersonalPrivacySettingService
    {
#pragma warning disable CS0067 // raised by the real page when it opens/closes; no page is shown here
        public event Action OnShow;
        public event Action OnClose;
#pragma warning restore CS0067

        public void OpenPersonalPrivacySettingsWindow() => LGSDKCore.Log("OpenPersonalPrivacySettingsWindow()");
    }
}
