/*
 * Default IInit whose Init logs a warning and returns an already-resolved promise.
 */
namespace RENRINO.Unity.SDK
{
    using RENRINO.Core.Promise;

    public abstract class ABS_Init : ISDK.IInit
    {
        public virtual Promise Init()
        {
            UnityEngine.Debug.LogWarning("模拟初始化");
            return Promise.Resolve();
        }
    }
}
