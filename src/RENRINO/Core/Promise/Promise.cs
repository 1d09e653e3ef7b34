using System;
using System.Runtime.CompilerServices;
using RENRINO.Core.Promise.Core;

#nullable enable
namespace RENRINO.Core.Promise
{
    /// <summary>
    /// 不带返回参数的异步泛型
    /// </summary>
    [AsyncMethodBuilder(typeof(Core.PromiseBuilder))]
    public sealed class Promise : Core.PromiseAwait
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
        public Promise(Action<Action> action)
        {
            // The executor runs only after Run's one-millisecond delay, never inside the
            // constructor; the reject handed to it is ignored by this overload.
            Run<object>((resolve, reject) =>
            {
                // A no-argument resolve is adapted to the typed one, so the stored result is
                // always null for this class.
                action.Invoke(() => resolve.Invoke(default));
            });
        }
        
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="action">Promise Action</param>
        public Promise(Action<Action, Action<Exception>> action)
        {
            Run<object>((resolve, reject) =>
            {
                // The caller's reject goes through Run, which wraps its argument in a new
                // Exception built from ToString, so the original exception type and stack are not
                // kept.
                action.Invoke(() => resolve.Invoke(default), reject);
            });
        }


        #region          Then 链式添加执行委托

        /// <summary>
        /// Then 链式添加执行委托
        /// </summary>
        /// <param name="onResolve">当 Promise 变更为 Resolve 时的回调</param>
        /// <returns>Promise</returns>
        public Promise Then(Action onResolve)
        {
            // A null onReject makes DoThen install a handler that rethrows, so a rejection passes
            // down the chain instead of stopping here.
            return DoThen<Promise, object?, object>(onResolve, null);
        }

        /// <summary>
        /// Then 链式添加执行委托
        /// </summary>
        /// <param name="onResolve">当 Promise 变更为成功时的回调</param>
        /// <param name="onReject">当 Promise 变更为失败时的回调</param>
        /// <returns>Promise</returns>
        public Promise Then(Action onResolve, Action<Exception> onReject)
        {
            return DoThen<Promise, object?, object>(onResolve, onReject);
        }

        /// <summary>
        /// Then 链式添加执行委托
        /// </summary>
        /// <param name="onResolve">当 Promise 变更为 Resolve 时的回调</param>
        /// <param name="onReject">当 Promise 变更为失败时的回调</param>
        /// <returns>Promise</returns>
        public Promise Then(Action onResolve, Func<Exception, Promise> onReject)
        {
            return DoThen<Promise, object?, object>(onResolve, onReject);
        }
        
        #endregion

        #region          Then 链式添加返回Promise的执行委托

        /// <summary>
        /// Then 链式添加返回Promise的执行委托
        /// </summary>
        /// <param name="onResolve">当 Promise 变更为成功时的回调 返回Promise</param>
        /// <returns>Promise</returns>
        public Promise Then(Func<Promise> onResolve)
        {
            return DoThen<Promise, object?, object>(onResolve, null);
        }

        /// <summary>
        /// Then 链式添加返回Promise的执行委托
        /// </summary>
        /// <param name="onResolve">当 Promise 变更为成功时的回调 返回Promise</param>
        /// <param name="onReject">当 Promise 变更为失败时的回调</param>
        /// <returns>Promise</returns>
        public Promise Then(Func<Promise> onResolve, Action<Exception> onReject)
        {
            return DoThen<Promise, object?, object>(onResolve, onReject);
        }

        /// <summary>
        /// Then 链式添加返回Promise的执行委托
        /// </summary>
        /// <param name="onResolve">当 Promise 变更为成功时的回调 返回Promise</param>
        /// <param name="onReject">当 Promise 变更为失败时的回调 返回Promise</param>
        /// <returns>Promise</returns>
        public Promise Then(Func<Promise> onResolve, Func<Exception, Promise> onReject)
        {
            return DoThen<Promise, object?, object>(onResolve, onReject);
        }
        #endregion

        #region          Then 链式添加带返回值的Promise的执行委托
        
        /// <summary>
        /// Then 链式添加执行委托
        /// </summary>
        /// <param name="onResolve">当 Promise 变更为成功时的回调 返回TThenPromiseResult</param>
        /// <returns>Promise</returns>
        public Promise<TThenPromiseResult> Then<TThenPromiseResult>(Func<TThenPromiseResult> onResolve)
        {
            // This Then turns a plain Promise into a typed one; the current result is read as
            // object, which is always null here.
            return DoThen<Promise<TThenPromiseResult>, TThenPromiseResult, object?>(onResolve, null);
        }

        /// <summary>
        /// Then 链式添加带返回值的Promise的执行委托
        /// </summary>
        /// <param name="onResolve">当 Promise 变更为成功时的回调 返回TThenPromiseResult</param>
        /// <param name="onReject">当 Promise 变更为失败时的回调 返回TThenPromiseResult</param>
        /// <returns>Promise</returns>
        public Promise<TThenPromiseResult> Then<TThenPromiseResult>(Func<TThenPromiseResult> onResolve, Func<Exception, TThenPromiseResult> onReject)
        {
            return DoThen<Promise<TThenPromiseResult>, TThenPromiseResult, object?>(onResolve, onReject);
        }
        
        /// <summary>
        /// Then 链式添加带返回值的Promise的执行委托
        /// </summary>
        /// <param name="onResolve">当 Promise 变更为成功时的回调 返回TThenPromiseResult</param>
        /// <param name="onReject">当 Promise 变更为失败时的回调 返回Promise<TThenPromiseResult></param>
        /// <returns>Promise</returns>
        public Promise<TThenPromiseResult> Then<TThenPromiseResult>(Func<TThenPromiseResult> onResolve, Func<Exception, Promise<TThenPromiseResult>> onReject)
        {
            return DoThen<Promise<TThenPromiseResult>, TThenPromiseResult, object?>(onResolve, onReject);
        }
        #endregion


        #region          Then 链式添加带返回值的Promise的执行委托

        /// <summary>
        /// Then 链式添加带返回值的Promise的执行委托
        /// </summary>
        /// <param name="onResolve">当 Promise 变更为成功时的回调 返回Promise<TThenPromiseResult></param>
        /// <returns>Promise</returns>
        public Promise<TThenPromiseResult> Then<TThenPromiseResult>(Func<Promise<TThenPromiseResult>> onResolve)
        {
            return DoThen<Promise<TThenPromiseResult>, TThenPromiseResult, object?>(onResolve, null);
        }

        /// <summary>
        /// Then 链式添加带返回值的Promise的执行委托
        /// </summary>
        /// <param name="onResolve">当 Promise 变更为成功时的回调 返回Promise<TThenPromiseResult></param>
        /// <param name="onReject">当 Promise 变更为失败时的回调 返回Promise<TThenPromiseResult></param>
        /// <returns>Promise</returns>
        public Promise<TThenPromiseResult> Then<TThenPromiseResult>(Func<Promise<TThenPromiseResult>> onResolve, Func<Exception, Promise<TThenPromiseResult>> onReject)
        {
            return DoThen<Promise<TThenPromiseResult>, TThenPromiseResult, object?>(onResolve, onReject);
        }

        /// <summary>
        /// Then 链式添加带返回值的Promise的执行委托
        /// </summary>
        /// <param name="onResolve">当 Promise 变更为成功时的回调 返回Promise<TThenPromiseResult></param>
        /// <param name="onReject">当 Promise 变更为失败时的回调 返回TThenPromiseResult</param>
        /// <returns>Promise</returns>
        public Promise<TThenPromiseResult> Then<TThenPromiseResult>(Func<Promise<TThenPromiseResult>> onResolve, Func<Exception, TThenPromiseResult> onReject)
        {
            return DoThen<Promise<TThenPromiseResult>, TThenPromiseResult, object?>(onResolve, onReject);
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
            // A null onResolve becomes an identity function, so on success Catch forwards the
            // current result unchanged.
            return DoThen<Promise, object?, object>(null, onReject);
        }

        /// <summary>
        /// Catch 链式捕捉Promise状态为Reject的情况
        /// </summary>
        /// <param name="onReject">当 Promise 变更为失败时的回调 返回Promise</param>
        /// <returns>Promise</returns>
        public Promise Catch(Func<Exception, Promise> onReject)
        {
            return DoThen<Promise, object?, object>(null, onReject);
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
            // On success the identity onResolve forwards the current null result, so the typed
            // promise resolves to default.
            return DoThen<Promise<TThenPromiseResult>, TThenPromiseResult, object?>(null, onReject);
        }
        /// <summary>
        /// Catch 链式捕捉Promise状态为Reject的情况
        /// </summary>
        /// <param name="onReject">当 Promise 变更为失败时的回调 返回TThenPromiseResult</param>
        /// <returns>Promise</returns>
        public Promise<TThenPromiseResult> Catch<TThenPromiseResult>(Func<Exception, Promise<TThenPromiseResult>> onReject)
        {
            return DoThen<Promise<TThenPromiseResult>, TThenPromiseResult, object?>(null, onReject);
        }
        #endregion

        /// <summary>
        /// Iterator 接口迭代 返回 Awaiter
        /// </summary>
        /// <returns>Awaiter</returns>
        public new Promise GetAwaiter()
        {
            // The base returns this instance, so the cast always succeeds; await registers
            // continuations on the promise itself.
            return (Promise) base.GetAwaiter();
        }

        /// <summary>
        /// Awaiter 执行结果
        /// </summary>
        public new void GetResult()
        {
            // Only the result is read; a faulted promise returns null here rather than throwing,
            // because GetResult never looks at the stored exception.
            base.GetResult();
        }

        /// <summary>
        /// 获取一个Resolve为指定值并返回Promise实例
        /// </summary>
        /// <param name="result">执行值</param>
        /// <typeparam name="T">执行值类型</typeparam>
        /// <returns>Resolve为对应类型的Promise</returns>
        public static Promise<T> Resolve<T>(T result)
        {
            // Resolve settles synchronously, so the returned promise is already completed and Then
            // handlers added to it run at once.
            return Resolve<Promise<T>, T>(result);
        }

        /// <summary>
        /// 获取一个Resolve为指定值并返回Promise实例
        /// </summary>
        /// <returns>Resolve为对应类型的Promise</returns>
        public static Promise Resolve()
        {
            return Resolve<Promise, object?>(default);
        }

        /// <summary>
        /// Settles the new promise before any handler is attached, so DoResolve has no callbacks to
        /// run at this point.
        /// </summary>
        private static TPromise Resolve<TPromise, TPromiseResult>(TPromiseResult result) where TPromise : PromiseAwait, new()
        {
            var thenPromise = new TPromise();
            thenPromise.DoResolve(result);
            return thenPromise;
        }
        
        /// <summary>
        /// 获取一个Reject为指定错误信息并返回Promise实例
        /// </summary>
        /// <param name="exception">错误信息</param>
        /// <returns>Reject为指定的Promise</returns>
        public static Promise Reject(Exception exception)
        {
            // Goes through the constructor, so rejection happens after a delay and the exception
            // is rewrapped by Run.
            return new Promise((resolve, reject) => { reject.Invoke(exception); });
        }

        #region All 状态

        /// <summary>
        /// 返回一个Promise对象，该对象将在可迭代对象中的所有Promise对象都完成（resolve）或其中折任何一个被拒绝（reject）时完成（resolve 或 reject）
        /// </summary>
        /// <param name="promises">Promise实例</param>
        /// <returns>Promise 完成 即传入的所有Promise对象都完成（resolve 或 reject）</returns>
        public static Promise All(params Promise[] promises)
        {
            return All<Promise, object?, Promise>(promises);
        }

        /// <summary>
        /// 返回一个Promise对象，该对象将在可迭代对象中的所有Promise对象都完成（resolve）或其中折任何一个被拒绝（reject）时完成（resolve 或 reject）
        ///     包含返回值， 每个Promise的返回值被迭代到TResult[]里面
        /// </summary>
        /// <param name="promises">Promise实例</param>
        /// <typeparam name="T">K返回值类型</typeparam>
        /// <returns>Promise 完成 即传入的所有Promise对象都完成（resolve 或 reject）</returns>
        public static Promise<T[]> All<T>(params Promise<T>[] promises)
        {
            return All<Promise<T>, T, Promise<T[]>>(promises);
        }

        private static TReturnPromise All<TPromise, TPromiseResult, TReturnPromise>(params TPromise[] promises) where TPromise : PromiseAwait, new()
            where TReturnPromise : PromiseAwait, new()
        {
            // An empty input resolves at once to an empty array instead of never settling.
            if (promises.Length == 0) return Resolve<TReturnPromise, TPromiseResult[]>(new TPromiseResult[] { });
            var allPromise = new TReturnPromise();
            // Results are stored by index, so the output order matches the input order whatever
            // order the promises finish in.
            var results = new TPromiseResult[promises.Length];
            var totalCount = promises.Length;
            int finishCount = 0;
            for (var i = 0; i < promises.Length; i++)
            {
                // Copies the loop index so each callback writes its own slot rather than the last
                // value of i.
                var index = i;
                promises[i].DoThen<TPromise, TPromiseResult, TPromiseResult>(new Action<TPromiseResult>(result =>
                {
                    results[index] = result;
                    // The counter is not synchronised; it assumes callbacks arrive one at a time.
                    // For three inputs, the third success raises it to 3 and resolves.
                    if (++finishCount == totalCount)
                    {
                        // The first rejection rejects allPromise; any later rejection reaches
                        // DoReject on an already settled promise, which throws.
                        allPromise.DoResolve(results);
                    }
                }), new Action<Exception>(allPromise.DoReject));
            }

            return allPromise;
        }
        #endregion
        
        #region Race 状态

        /// <summary>
        /// 返回一个promise，一旦迭代器中的某个promise解决或拒绝，返回的promise就会解决或拒绝。
        /// </summary>
        /// <param name="promises">Promise实例</param>
        /// <returns>E竞速率成功的Promise</returns>
        public static Promise Any(params Promise[] promises)
        {
            return Any<Promise, object?, Promise>(promises);
        }

        /// <summary>
        /// 返回一个promise，一旦迭代器中的某个promise解决或拒绝，返回的promise就会解决或拒绝。
        /// </summary>
        /// <param name="promises">Promise实例</param>
        /// <typeparam name="T">返回值类型</typeparam>
        /// <returns>E竞速率成功的Promise</returns>
        public static Promise<T> Any<T>(params Promise<T>[] promises)
        {
            return Any<Promise<T>, T, Promise<T>>(promises);
        }

        // ReSharper disable once MemberCanBePrivate.Global
        public static TReturnPromise Any<TPromise,TPromiseResult, TReturnPromise>(params TPromise[] promises) where TPromise : PromiseAwait, new()
            where TReturnPromise : PromiseAwait, new()
        {
            // An empty input resolves at once to default instead of never settling.
            if (promises.Length == 0) return Resolve<TReturnPromise, object?>(default);
            var anyPromise = new TReturnPromise();
            // With totalCount fixed at 1, only the first success reaches the resolve call; later
            // successes push finishCount past 1 and are ignored.
            var totalCount = 1;
            var finishCount = 0;
            Action<TPromiseResult>? resultHandler = null;
            foreach (var promise in promises)
            {
                // One handler is shared by all inputs so they share a single counter.
                resultHandler ??= result =>
                {
                    if (++finishCount == totalCount)
                    {
                        anyPromise.DoResolve(result);
                    }
                };
                // Any rejection rejects anyPromise, even after another input has already resolved
                // it.
                promise.DoThen<TPromise, TPromiseResult, TPromiseResult>(resultHandler, new Action<Exception>(anyPromise.DoReject));
            }
            return anyPromise;
        }
        #endregion
    }
}
