// Stand-in for the Ohayoo (ByteDance.Union) SDK real-name service (SDK not available here).
namespace ByteDance.Union
{
    using System;

    public class LGRealNameService
    {
        /// <summary>
        /// Test hook, set only by a test's own call: null = nobody verified (failure callback),
        /// true = certified adult, false = certified minor.
        /// </summary>
        public static bool? CertifiedAdult { get; set; }

        /// <summary>onSuccess(isAdult, isCertified); nobody can be verified here unless a test set CertifiedAdult.</summary>
        public void CheckDeviceRealName(Action<bool, bool> onSuccess, Action<int, string> onFail)
        {
            LGSDKCore.Log($"CheckDeviceRealName() -> {(CertifiedAdult == null ? "not available" : CertifiedAdult.Value ? "certified adult" : "certified minor")}");
            if (CertifiedAdult is bool adult) onSuccess?.Invoke(adult, true);
            else onFail?.Invoke(-1, "real-name verification is not available");
        }
    }

    /// <summary>
    /// Global callbacks the SDK raises after its own real-name dialog (only shown for an uncertified
    /// device) or when anti-addiction time runs out. This stand-in never reports an uncertified device
    /// and has no dialog or play-time limit, so it never raises them.
    /// </summary>
    public static class LGAbsRealName
    {
        public static Action AntiAddictionCallback { get; set; }
        public static Action<bool, string> GlobalRealNameSuccessCallback { get; set; }
        public static Action<int, string> GlobalRealNameFailCallback { get; set; }
    }
}
