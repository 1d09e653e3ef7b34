/*
 * Default IReport that sends nothing anywhere: each report method only logs a warning echoing its
 * arguments, so callers can exercise reporting with no platform SDK present.
 */
using RENRINO.Core.Promise;

namespace RENRINO.Unity.SDK
{
    //上报服务
    public class ABS_Report : ISDK.IReport
    {
        public virtual void ReportUserRegister(string openId, string userName)
        {
            UnityEngine.Debug.LogWarning($"模拟上报用户注册：<openId:{openId}>, <userName:{userName}>");
        }

        /// <summary>
        /// The timestamp is printed as a raw number, so its unit is whatever the caller passes.
        /// </summary>
        public virtual void ReportUserLogin(string openId, string userName, long timeStamp)
        {
            UnityEngine.Debug.LogWarning($"模拟上报用户登入：<openId:{openId}>, <userName:{userName}>, <timeStamp:{timeStamp}>");
        }

        public virtual void ReportUserLogout(long timeStamp)
        {
            UnityEngine.Debug.LogWarning($"模拟上报用户登出：<timeStamp:{timeStamp}>");
        }

        public virtual void ReportGameEnterProcedure(int procedureKey, string procedureValue)
        {
            UnityEngine.Debug.LogWarning($"模拟上报游戏流程：<procedureKey:{procedureKey}>, <procedureValue:{procedureValue}>");
        }

        public virtual void ReportCustomEvent(string eventId)
        {
            UnityEngine.Debug.LogWarning($"模拟上报自定义信息：<eventId:{eventId}>");
        }

        /// <summary>
        /// The JSON text is interpolated as given and is not parsed or validated.
        /// </summary>
        public virtual void ReportCustomEvent(string eventId, string dataJson)
        {
            UnityEngine.Debug.LogWarning($"模拟上报自定义信息：<eventId:{eventId}>, <data:{dataJson}>");
        }
    }
}
