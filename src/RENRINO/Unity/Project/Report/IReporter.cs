/*
 * Contract that each reporter fulfils: one method per event type, plus FixedCustomData, which
 * builds the payload that ReportCustom receives.
 */
namespace RENRINO.Unity.Project.Report
{
    public partial interface IReporter
    {
        void ReportGameEnterProcedure(ReporterData.GameEnterProcedure data);
        void ReportUserRegister(ReporterData.UserRegister data);
        void ReportUserLogin(ReporterData.UserLogin data);
        void ReportUserLogout(ReporterData.UserLogout data);
        ReporterData.Custom FixedCustomData(string key,IData data = null);
        void ReportCustom(ReporterData.Custom data);

    }
}
