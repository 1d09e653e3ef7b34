namespace RENRINO.Unity.Project.Report
{
    public partial interface IReporter
    {
        /// <summary>
        /// Custom event fields: the public fields of the implementing class become the payload.
        /// </summary>
        public interface IData { }
    }
}
