namespace RENRINO.Unity.SDK
{
    public class User
    {
        /// <summary>
        /// Profile fields may be empty; HeadUrl is empty in the simulated login.
        /// </summary>
        public class Data
        {
            public string Name { get; set; }
            public string HeadUrl { get; set; }
            public EnumGender Gender { get; set; }
        }

        public enum EnumRealNameResult
        {
            /// <summary>
            /// eAdult is 0, so a default-initialized value reads as adult.
            /// </summary>
            eAdult = 0,
            eUnderage = 1,
            eVerificationFail = 2,
            // The names the SDK real-name checks and the check procedure use: a query that gives
            // no answer reads as the default, a certified minor fails.
            Default = eAdult,
            Pass = eAdult,
            Fail = eUnderage,
            eFail = eUnderage,
        }
    }
}
