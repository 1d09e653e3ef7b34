using System;

namespace RENRINO.Unity.Project.AD
{
    /// <summary>
    /// 广告数据
    /// </summary>
    public interface IVideoAdData
    {
        /// <summary>
        /// 广告参数
        /// </summary>
        public interface IParam
        {
            /// <summary>
            /// 广告Id
            /// </summary>
            int AdId { get; }

            /// <summary>
            /// 广告的数据
            /// </summary>
            object AdData { get; }
        }

        /// <summary>
        /// 广告事件
        /// </summary>
        public interface IEvent
        {
            /// <summary> 开始 </summary>
            Action OnBegin { get; set; }

            /// <summary> 结束 </summary>
            Action OnFinish { get; set; }

            /// <summary> 关闭，参数为是否看完 </summary>
            Action<bool> OnClose { get; set; }

            /// <summary> 错误，参数为:code, message </summary>
            Action<long, string> OnError { get; set; }

            /// <summary> 点击 </summary>
            Action OnClick { get; set; }

            /// <summary> 跳过 </summary>
            Action OnSkip { get; set; }
        }
    }
}
