/*
 * Field-only holders for event payloads. Report fills them in, and reporters read them. Custom
 * carries the event key and an already serialized JSON string.
 */
namespace RENRINO.Unity.Project.Report
{
    public class ReporterData
    {
        public class GameEnterProcedure
        {
            /// <summary>
            /// Report sends each key only once, so this value is the deduplication key.
            /// </summary>
            public int procedureKey;
            public string procedureValue;
        }
        
        public class UserRegister
        {
            public string userId;
            public string userName;
            public long timeStamp;
        }
        
        public class UserLogin
        {
            public string userId;
            public string userName;
            public long timeStamp;
        }

        public class UserLogout
        {
            public long timeStamp;
        }
        
        public class Custom
        {
            public string customEventKey;
            /// <summary>
            /// DebugReporter leaves this empty when the custom event had no payload.
            /// </summary>
            public string customEventValueJson;
        }
    }
}
