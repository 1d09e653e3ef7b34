/*
 * Fans each event out to a list of reporters. CreateReport must run first, because RunMethod
 * enumerates Reporters. It creates one reporter per load-data entry through the assembly loader
 * and then appends a DebugReporter. Each report method packs its arguments into one ReporterData
 * object. RunMethod then passes that same object to every non-null reporter in list order.
 */
using System;
using RENRINO.Core.Assembly;
using System.Collections.Generic;
using UnityEngine;

namespace RENRINO.Unity.Project.Report
{
    public class Report
    {
        private IEnumerable<IReporter> Reporters { get; set; }


        public void CreateReport(IEnumerable<AssemblyClassLoadData> assemblyClassLoadDatas)
        {
            var list = new List<IReporter>();
            foreach (var classLoadData in assemblyClassLoadDatas)
            {
                var classInstance = RENRINO.Core.Assembly.Assembly.CreateInstance<IReporter>(classLoadData);
                list.Add(classInstance);
            }

            // Added last, so it logs each event after all loaded reporters have handled it.
            list.Add(new DebugReporter());

            Reporters = list;
        }



        /// <summary>
        /// Procedure keys already sent. The set lives as long as this Report, and CreateReport does
        /// not clear it.
        /// </summary>
        private HashSet<int> AlreadyReportGameEnterProcedureSet { get; set; } = new HashSet<int>();

        public void ReportGameEnterProcedure(int procedureKey, string procedureValue)
        {
            // HashSet.Add returns false for a repeated key. Calling with key 3 twice sends only
            // the first call, even if the second value differs.
            if (!AlreadyReportGameEnterProcedureSet.Add(procedureKey))
            {
                return;
            }

            var reportData = new ReporterData.GameEnterProcedure
            {
                procedureKey = procedureKey,
                procedureValue = procedureValue
            };
            RunMethod(reporter => reporter.ReportGameEnterProcedure(reportData));
        }
        
        public void ReportUserRegister(string userId,string userName,long timeStamp)
        {
            var reportData = new ReporterData.UserRegister
            {
                userId = userId,
                userName = userName,
                timeStamp = timeStamp
            };
            RunMethod(reporter => reporter.ReportUserRegister(reportData));
        }

        public void ReportUserLogin(string userId,string userName,long timeStamp)
        {
            var reportData = new ReporterData.UserLogin
            {
                userId = userId,
                userName = userName,
                timeStamp = timeStamp
            };
            RunMethod(reporter => reporter.ReportUserLogin(reportData));
        }

        public void ReportUserLogout(long timeStamp)
        {
            var reportData = new ReporterData.UserLogout
            {
                timeStamp = timeStamp
            };
            RunMethod(reporter => reporter.ReportUserLogout(reportData));
        }

        public void ReportCustom(string customKey,IReporter.IData data = null)
        {
            // Each reporter builds the custom data with its own FixedCustomData, so the payload
            // shape can differ between reporters.
            RunMethod(reporter=>reporter.ReportCustom(reporter.FixedCustomData(customKey, data)));
        }


        private void RunMethod(Action<IReporter> runMethod)
        {
            foreach (var reporter in Reporters)
            {
                // Null entries in the list are skipped, and the remaining reporters still run.
                if(reporter==null) continue;
                runMethod(reporter);
            }
        }
        
    }
    
    

}
