using RENRINO.Core.Promise;

namespace RENRINO.Unity.SDK
{
    //隐私政策服务
    public class ABS_PrivacyPolicy : ISDK.IPrivacyPolicy
    {

    }
}
