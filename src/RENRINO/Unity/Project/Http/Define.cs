namespace RENRINO.Unity.Project.Http
{
    internal class Define
    {
        /// <summary>
        /// Timeout used when a request param leaves TimeOut at 0; it is assigned directly to the
        /// request's timeout, which is in seconds.
        /// </summary>
        public static int DefaultTimeOut => 2;
    }
}
