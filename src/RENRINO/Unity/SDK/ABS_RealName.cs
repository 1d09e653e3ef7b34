/*
 * Default IRealName whose check logs a warning and resolves at once with the adult result.
 */
using RENRINO.Core.Promise;

namespace RENRINO.Unity.SDK
{
    public abstract class ABS_RealName : ISDK.IRealName
    {
        public virtual Promise<User.EnumRealNameResult> CheckRealName()
        {
            UnityEngine.Debug.LogWarning("模拟检测实名认证");

            //默认成人
            return Promise.Resolve(User.EnumRealNameResult.eAdult);
        }
    }
}
