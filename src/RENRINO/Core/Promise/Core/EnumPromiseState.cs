#nullable enable
// ReSharper disable once CheckNamespace
namespace RENRINO.Core.Promise.Core
{
    /// <summary>
    /// Promise 的状态节点
    /// </summary>
    // ReSharper disable once UnusedType.Global
    internal enum EnumPromiseState : byte
    {
        /// <summary>
        /// 转态不确定类型 如果运行将会等待运行结果
        /// </summary>
        Pending,
        /// <summary>
        /// 运行成功 能获取到 返回值类型object? 并传递给下一级
        /// </summary>
        Succeeded,
        /// <summary>
        /// 运行失败 能获取到报错异常 并传递给下一级
        /// </summary>
        Faulted
    }
}
