using System;
using System.Runtime.CompilerServices;

#nullable enable
namespace RENRINO.Core.Promise
{
    /// <summary>
    /// 带返回参数的异步泛型
    /// </summary>
    [AsyncMethodBuilder(typeof(Core.PromiseBuilder<>))]
    public class Promise<TResult> : Core.PromiseAwait
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public Promise()
        {
            
        }
        
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="action">Promise Action</param>
        public Promise(Action<Action<TResult>> action)
        {
            // Runs after Run's delay; the reject given to the executor is not passed on by this
            // overload.
            Run<TResult>((resolve, reject) => { action.Invoke(resolve); });
        }
        
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="action">Promise Action</param>
        public Promise(Action<Action<TResult>, Action<Exception>> action)
        {
            // Values passed to reject are rewrapped by Run as a new Exception built from their
            // ToString.
            Run<TResult>((resolve, reject) => { action.Invoke(resolve, reject); });
        }

        #region          Then 链式添加执行委托

        /// <summary>
        /// Then 链式添加执行委托
        /// </summary>
        /// <param name="onResolve">当 Promise 变更为 Resolve 时的回调</param>
        /// <returns>Promise</returns>
        public Promise Then(Action<TResult?> onResolve)
        {
            // The returned Promise carries no value; onResolve's effect is the only output, and
            // null onReject rethrows a rejection down the chain.
            return DoThen<Promise, object?, TResult?>(onResolve, null);
        }

        /// <summary>
        /// Then 链式添加执行委托
        /// </summary>
        /// <param name="onResolve">当 Promise 变更为成功时的回调</param>
        /// <param name="onReject">当 Promise 变更为失败时的回调</param>
        /// <returns>Promise</returns>
        public Promise Then(Action<TResult?> onResolve, Action<Exception> onReject)
        {
            return DoThen<Promise, object?, TResult?>(onResolve, onReject);
        }

        /// <summary>
        /// Then 链式添加执行委托
        /// </summary>
        /// <param name="onResolve">当 Promise 变更为 Resolve 时的回调</param>
        /// <param name="onReject">当 Promise 变更为失败时的回调</param>
        /// <returns>Promise</returns>
        public Promise Then(Action<TResult?> onResolve, Func<Exception, Promise> onReject)
        {
            return DoThen<Promise, object?, TResult?>(onResolve, onReject);
        }
        #endregion

        #region          Then 链式添加返回Promise的执行委托

        /// <summary>
        /// Then 链式添加返回Promise的执行委托
        /// </summary>
        /// <param name="onResolve">当 Promise 变更为成功时的回调 返回Promise</param>
        /// <returns>Promise</returns>
        public Promise Then(Func<TResult?, Promise> onResolve)
        {
            // The returned Promise is adopted: the chained promise settles when the one from
            // onResolve does.
            return DoThen<Promise, object?, TResult?>(onResolve, null);
        }

        /// <summary>
        /// Then 链式添加返回Promise的执行委托
        /// </summary>
        /// <param name="onResolve">当 Promise 变更为成功时的回调 返回Promise</param>
        /// <param name="onReject">当 Promise 变更为失败时的回调</param>
        /// <returns>Promise</returns>
        public Promise Then(Func<TResult?, Promise> onResolve, Action<Exception> onReject)
        {
            return DoThen<Promise, object?, TResult?>(onResolve, onReject);
        }

        /// <summary>
        /// Then 链式添加返回Promise的执行委托
        /// </summary>
        /// <param name="onResolve">当 Promise 变更为成功时的回调 返回Promise</param>
        /// <param name="onReject">当 Promise 变更为失败时的回调 返回Promise</param>
        /// <returns>Promise</returns>
        public Promise Then(Func<TResult?, Promise> onResolve, Func<Exception, Promise> onReject)
        {
            return DoThen<Promise, object?, TResult?>(onResolve, onReject);
        }
        #endregion

        #region          Then 链式添加带返回值的Promise的执行委托
        
        /// <summary>
        /// Then 链式添加执行委托
        /// </summary>
        /// <param name="onResolve">当 Promise 变更为成功时的回调 返回TThenPromiseResult</param>
        /// <returns>Promise</returns>
        public Promise<TThenPromiseResult> Then<TThenPromiseResult>(Func<TResult?, TThenPromiseResult> onResolve)
        {
            // Maps the current result to a new value; the returned promise resolves to what
            // onResolve returns.
            return DoThen<Promise<TThenPromiseResult>, TThenPromiseResult, TResult?>(onResolve, null);
        }

        /// <summary>
        /// Then 链式添加带返回值的Promise的执行委托
        /// </summary>
        /// <param name="onResolve">当 Promise 变更为成功时的回调 返回TThenPromiseResult</param>
        /// <param name="onReject">当 Promise 变更为失败时的回调 返回TThenPromiseResult</param>
        /// <returns>Promise</returns>
        public Promise<TThenPromiseResult> Then<TThenPromiseResult>(Func<TResult?, TThenPromiseResult> onResolve, Func<Exception, TThenPromiseResult> onReject)
        {
            return DoThen<Promise<TThenPromiseResult>, TThenPromiseResult, TResult?>(onResolve, onReject);
        }
        
        /// <summary>
        /// Then 链式添加带返回值的Promise的执行委托
        /// </summary>
        /// <param name="onResolve">当 Promise 变更为成功时的回调 返回TThenPromiseResult</param>
        /// <param name="onReject">当 Promise 变更为失败时的回调 返回Promise<TThenPromiseResult></param>
        /// <returns>Promise</returns>
        public Promise<TThenPromiseResult> Then<TThenPromiseResult>(Func<TResult?, TThenPromiseResult> onResolve, Func<Exception, Promise<TThenPromiseResult>> onReject)
        {
            return DoThen<Promise<TThenPromiseResult>, TThenPromiseResult, TResult?>(onResolve, onReject);
        }
        #endregion


        #region          Then 链式添加带返回值的Promise的执行委托

        /// <summary>
        /// Then 链式添加带返回值的Promise的执行委托
        /// </summary>
        /// <param name="onResolve">当 Promise 变更为成功时的回调 返回Promise<TThenPromiseResult></param>
        /// <returns>Promise</returns>
        public Promise<TThenPromiseResult> Then<TThenPromiseResult>(Func<TResult?, Promise<TThenPromiseResult>> onResolve)
        {
            // The promise returned by onResolve is unwrapped by DoDelegateResult, so the outer
            // promise takes its final value.
            return DoThen<Promise<TThenPromiseResult>, TThenPromiseResult, TResult?>(onResolve, null);
        }

        /// <summary>
        /// Then 链式添加带返回值的Promise的执行委托
        /// </summary>
        /// <param name="onResolve">当 Promise 变更为成功时的回调 返回Promise<TThenPromiseResult></param>
        /// <param name="onReject">当 Promise 变更为失败时的回调 返回Promise<TThenPromiseResult></param>
        /// <returns>Promise</returns>
        public Promise<TThenPromiseResult> Then<TThenPromiseResult>(Func<TResult?, Promise<TThenPromiseResult>> onResolve, Func<Exception, Promise<TThenPromiseResult>> onReject)
        {
            return DoThen<Promise<TThenPromiseResult>, TThenPromiseResult, TResult?>(onResolve, onReject);
        }

        /// <summary>
        /// Then 链式添加带返回值的Promise的执行委托
        /// </summary>
        /// <param name="onResolve">当 Promise 变更为成功时的回调 返回Promise<TThenPromiseResult></param>
        /// <param name="onReject">当 Promise 变更为失败时的回调 返回TThenPromiseResult</param>
        /// <returns>Promise</returns>
        public Promise<TThenPromiseResult> Then<TThenPromiseResult>(Func<TResult?, Promise<TThenPromiseResult>> onResolve, Func<Exception, TThenPromiseResult> onReject)
        {
            return DoThen<Promise<TThenPromiseResult>, TThenPromiseResult, TResult?>(onResolve, onReject);
        }
        #endregion


        #region          Catch 链式捕捉Promise状态为Reject的情况
        
        /// <summary>
        /// Catch 链式捕捉Promise状态为Reject的情况
        /// </summary>
        /// <param name="onReject">当 Promise 变更为失败时的回调</param>
        /// <returns>Promise</returns>
        public Promise Catch(Action<Exception> onReject)
        {
            // On success the identity onResolve passes the current result into an untyped Promise.
            return DoThen<Promise, object?, TResult?>(null, onReject);
        }

        /// <summary>
        /// Catch 链式捕捉Promise状态为Reject的情况
        /// </summary>
        /// <param name="onReject">当 Promise 变更为失败时的回调 返回Promise</param>
        /// <returns>Promise</returns>
        public Promise Catch(Func<Exception, Promise> onReject)
        {
            return DoThen<Promise, object?, TResult?>(null, onReject);
        }
        #endregion
        #region          Catch 链式捕捉Promise状态为Reject的情况

        /// <summary>
        /// Catch 链式捕捉Promise状态为Reject的情况
        /// </summary>
        /// <param name="onReject">当 Promise 变更为失败时的回调 返回TThenPromiseResult</param>
        /// <returns>Promise</returns>
        public Promise<TThenPromiseResult> Catch<TThenPromiseResult>(Func<Exception, TThenPromiseResult> onReject)
        {
            // On success the identity onResolve forwards a TResult value as the new result;
            // reading it back as TThenPromiseResult needs the types to be compatible.
            return DoThen<Promise<TThenPromiseResult>, TThenPromiseResult, TResult?>(null, onReject);
        }
        /// <summary>
        /// Catch 链式捕捉Promise状态为Reject的情况
        /// </summary>
        /// <param name="onReject">当 Promise 变更为失败时的回调 返回TThenPromiseResult</param>
        /// <returns>Promise</returns>
        public Promise<TThenPromiseResult> Catch<TThenPromiseResult>(Func<Exception, Promise<TThenPromiseResult>> onReject)
        {
            return DoThen<Promise<TThenPromiseResult>, TThenPromiseResult, TResult?>(null, onReject);
        }
        #endregion



        /// <summary>
        /// Iterator 接口迭代 返回 Awaiter
        /// </summary>
        /// <returns>Awaiter</returns>
        public new Promise<TResult?> GetAwaiter()
        {
            // The base returns this instance, so awaiting uses this promise's own callbacks.
            return (Promise<TResult>) base.GetAwaiter();
        }

        /// <summary>
        /// Awaiter 执行结果
        /// </summary>
        /// <returns>执行结果 并且指定类型</returns>
        public new TResult? GetResult()
        {
            // A faulted promise yields its stored result, which stays null, and does not throw
            // here.
            return (TResult?)base.GetResult();
        }
    }
}
