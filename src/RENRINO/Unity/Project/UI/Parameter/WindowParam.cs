/*
 * Parameter objects passed when opening or closing a window, carrying which view actions may play
 * and, for opening, optional data.
 */
namespace RENRINO.Unity.Project.UI.Parameter
{
    public abstract class WindowParam
    {
        protected EnumPlayActionType PlayActionType { get; }
        /// <summary>
        /// True for the two modes that include the current view; CanPlayLastAction covers the two
        /// that include the last view, so the combined mode sets both.
        /// </summary>
        internal bool CanPlayCurAction => PlayActionType == EnumPlayActionType.eOnlyPlayCurViewAction || PlayActionType == EnumPlayActionType.ePlayCurViewAndLastViewAction;
        internal bool CanPlayLastAction => PlayActionType == EnumPlayActionType.eOnlyPlayLastViewAction || PlayActionType == EnumPlayActionType.ePlayCurViewAndLastViewAction;

        public WindowParam(EnumPlayActionType playActionType)
        {
            PlayActionType = playActionType;
        }

        public class Close : WindowParam
        {
            public Close( EnumPlayActionType playActionType = EnumPlayActionType.ePlayCurViewAndLastViewAction) : base(playActionType)
            {
            }
        }
        
        public class Open : WindowParam
        {
            public object Data { get; }
            public uint TempWindowLayer { get; set; }

            /// <summary>
            /// Chains to the two-argument constructor with null data.
            /// </summary>
            public Open(EnumPlayActionType playActionType) : this(null, playActionType)
            {
            }
            
            public Open(object data, EnumPlayActionType playActionType = EnumPlayActionType.ePlayCurViewAndLastViewAction) : base(playActionType)
            {
                Data = data;
            }
        }
    }
}
