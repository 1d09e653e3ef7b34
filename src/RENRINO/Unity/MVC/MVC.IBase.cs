namespace RENRINO.Unity.MVC
{
    public partial class MVC
    {
        /// <summary>
        /// Common base of Model and Control, the only types the MVC containers hold.
        /// </summary>
        public interface IBase { }
    }
}
