// Stand-in for the Ohayoo (ByteDance.Union) SDK dev kit: protocol pages and age-limit text (SDK not available here).
namespace ByteDance.Union
{
    public static class LGSDKDevKit
    {
        public static ILGDevKitBaseService DevKitBaseService { get; } = new DevKit();

        private sealed class DevKit : ILGDevKitBaseService
        {
            public string FetchAgeLimitTips() { LGSDKCore.Log("FetchAgeLimitTips()"); return "age tips"; }
            public void OpenUserProtocol() => LGSDKCore.Log("OpenUserProtocol()");
            public void OpenPrivacyProtocol() => LGSDKCore.Log("OpenPrivacyProtocol()");
            public void OpenIdentifyProtocol() => LGSDKCore.Log("OpenIdentifyProtocol()");
        }
    }

    public interface ILGDevKitBaseService
    {
        string FetchAgeLimitTips();
        void OpenUserProtocol();
        void OpenPrivacyProtocol();
        void OpenIdentifyProtocol();
    }
}
