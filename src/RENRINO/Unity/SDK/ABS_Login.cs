/*
 * Default ILogin that calls no platform: Login resolves at once with a fixed placeholder string in
 * place of a platform code, and UserData resolves with a fixed user who has no gender and an empty
 * avatar URL.
 */
using RENRINO.Core.Promise;
using UnityEngine;

namespace RENRINO.Unity.SDK
{
    public abstract class ABS_Login : ISDK.ILogin
    {
        public string DeviceID { get; }

        public virtual Promise<string> Login()
        {
            UnityEngine.Debug.LogWarning("模拟登入");
            return Promise.Resolve("平台返回code");
        }

        public virtual Promise<User.Data> UserData()
        {
            UnityEngine.Debug.LogWarning("模拟用户信息");
            var user = new User.Data
            {
                Gender = EnumGender.eNone,
                HeadUrl = "",
                Name = "模拟用户"
            };
            return Promise.Resolve(user);
        }
    }
}
