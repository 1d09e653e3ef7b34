/*
 * Base for reporters that forward game events to the SDK's report interface: each Report method
 * returns early on null data and otherwise runs a callback against the IPackage SDK through
 * GameFrameWork.SDKMgr, passing the data's fields unchanged. Derived classes only have to provide
 * FixedCustomData.
 */
using RENRINO.Core.Util;
using RENRINO.Unity.Project.Report;
using RENRINO.Unity.SDK;
using IPackage = RENRINO.Unity.SDK.ISDK.IReport.IPackage;

namespace Game.Managers.Reporter
{
    public abstract class SDKReporter : IReporter
    {
        /// <summary>
        /// Implemented by derived types to build custom event data from a key and report data.
        /// </summary>
        public abstract ReporterData.Custom FixedCustomData(string key,IReporter.IData data);
        
        public void ReportGameEnterProcedure(ReporterData.GameEnterProcedure data)
        {
            if(data is null)
                return;
            GameFrameWork.SDKMgr.Run<IPackage>(sdk =>
                    {
                        sdk.Report.ReportGameEnterProcedure(data.procedureKey, data.procedureValue);
                    });
        }
        
        public void ReportUserRegister(ReporterData.UserRegister data)
        {
            if(data is null)
                return;
            GameFrameWork.SDKMgr.Run<IPackage>(sdk =>
                    {
                        sdk.Report.ReportUserRegister(data.userId, data.userName);
                    });
        }
        
        public void ReportUserLogin(ReporterData.UserLogin data)
        {
            if(data is null)
                return;
            // Login carries a timestamp in addition to id and name, while logout sends only the
            // timestamp.
            GameFrameWork.SDKMgr.Run<IPackage>(sdk =>
                    {
                        sdk.Report.ReportUserLogin(data.userId, data.userName, data.timeStamp);
                    });
        }

        public void ReportUserLogout(ReporterData.UserLogout data)
        {
            if(data is null)
                return;
            GameFrameWork.SDKMgr.Run<IPackage>(sdk => 
                    {
                        sdk.Report.ReportUserLogout(data.timeStamp);
                    });
        }

        /// <summary>
        /// Custom events send a key plus a JSON string value as prepared by the caller.
        /// </summary>
        public void ReportCustom(ReporterData.Custom data)
        {
            if (data is null)
                return;
            GameFrameWork.SDKMgr.Run<IPackage>(sdk =>
                    {
                        sdk.Report.ReportCustomEvent(data.customEventKey,data.customEventValueJson);
                    });
        }
    }
}
