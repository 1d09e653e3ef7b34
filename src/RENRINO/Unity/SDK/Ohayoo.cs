/*
 * Bundles one instance each of the init, login, real-name, privacy-policy, reward-video-ad and
 * report components. Each is exposed as a concrete-typed public property and also through an
 * explicit ISDK package interface that returns the same instance. DeviceID reads the shared
 * config, which OhayooInit fills in on a successful init.
 */
namespace RENRINO.Unity.SDK
{
    /// <summary>
    /// 奥哈哟SDK
    /// </summary>
    public class Ohayoo : ISDK,
        ISDK.IInit.IPackage<OhayooInit>,
        ISDK.ILogin.IPackage<OhayooLogin>,
        ISDK.IRealName.IPackage<OhayooRealName>,
        ISDK.IPrivacyPolicy.IPackage<OhayooPrivacyPolicy>,
        ISDK.IVideoAd.IPackage<OhayooRewardVideoAd>,
        ISDK.IReport.IPackage<OhayooReport>
    {
        public string DeviceID => OhayooConfig.Config.DeviceId;
        
        /// <summary>
        /// Each explicit implementation forwards to the public property, so callers using the
        /// interface and callers using the concrete type share one object.
        /// </summary>
        ISDK.IInit ISDK.IInit.IPackage.Init => this.Init;

        public OhayooInit Init { get; } = new OhayooInit();
        
        
        ISDK.ILogin ISDK.ILogin.IPackage.Login => Login;

        public OhayooLogin Login { get; } = new OhayooLogin();
        
        
        ISDK.IRealName ISDK.IRealName.IPackage.RealName => RealName;

        public OhayooRealName RealName { get; } = new OhayooRealName();

        
        ISDK.IVideoAd ISDK.IVideoAd.IPackage.RewardVideoAd => RewardVideoAd;
        
        public OhayooRewardVideoAd RewardVideoAd { get; } = new OhayooRewardVideoAd();


        ISDK.IPrivacyPolicy ISDK.IPrivacyPolicy.IPackage.PrivacyPolicy => PrivacyPolicy;

        public OhayooPrivacyPolicy PrivacyPolicy { get; } = new OhayooPrivacyPolicy();

        ISDK.IReport ISDK.IReport.IPackage.Report => Report;

        public OhayooReport Report { get; } = new OhayooReport();
    }
}
