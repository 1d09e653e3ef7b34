using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

#nullable enable
namespace RENRINO.Core.Promise.Core
{
    /// <summary>
    /// 添加Await接口
    /// </summary>
    public class PromiseAwait : ICriticalNotifyCompletion
    {
        /// <summary>
        /// 是否完成
        /// </summary>
        public bool IsCompleted => mState is not EnumPromiseState.Pending;

        /// <summary>
        /// 状态
        /// </summary>
        private EnumPromiseState mState = EnumPromiseState.Pending;

        /// <summary>
        /// 执行结果得到的值
        /// </summary>
        private object? mResult = null;

        /// <summary>
        /// 执行结果得到的异常报错信息
        /// </summary>
        private Exception? mException = null;

        /// <summary>
        /// 成功执行回调
        /// </summary>
        private Action? mResolveCb = null;

        /// <summary>
        /// 失败执行回调
        /// </summary>
        private Action? mRejectCb = null;
        
        /// <summary>
        /// 构造函数
        /// </summary>
        protected PromiseAwait()
        {
            // Puts the fields into the pending state that every promise starts in.
            Clean();
        }
        
        private void Clean()
        {
            mState = EnumPromiseState.Pending;
            mResolveCb = null;
            mRejectCb = null;
            mResult = null;
            mException = null;
        }


        /// <summary>
        /// 运行任务
        /// </summary>
        /// <param name="action">传入内部执行函数 与其 Resolve 和 Reject 函数</param>
        /// <typeparam name="TCurPromiseResult">返回值类型</typeparam>
        protected async void Run<TCurPromiseResult>(Action<Action<TCurPromiseResult>,Action<object>> action)
        {
            try
            {
                
                // The one-millisecond delay makes the executor run later, so a caller can attach
                // Then handlers before a synchronous resolve or reject happens.
                await Task.Delay(1);
                // Reject accepts any object and wraps it in a new Exception from its ToString.
                action.Invoke((result) => DoResolve(result), (error) => DoReject(new Exception(error.ToString())));
            }
            catch (Exception e)
            {
                // An exception thrown by the executor rejects this promise while it is pending; one
                // that comes back out of its settling (a handler's or a reject's with nothing
                // attached) stays with the promise it rejected and is not thrown again here.
                if (!IsCompleted) DoReject(e);
            }
        }

        /// <summary>
        /// 改变为成功状态
        /// </summary>
        /// <param name="result">执行结果 object?</param>
        internal void DoResolve(object? result)
        {
            // Only the first settlement counts; a later resolve is ignored without error.
            if(mState != EnumPromiseState.Pending) return;
            mState = EnumPromiseState.Succeeded;
            mResult = result;
            // Callbacks run synchronously on the thread that resolves; they are cleared afterwards
            // so each runs once.
            mResolveCb?.Invoke();
            mResolveCb = null;
        }

        /// <summary>
        /// 改变为失败状态
        /// </summary>
        /// <param name="exception">执行结果 exception?</param>
        internal void DoReject(Exception exception)
        {
            if (mState != EnumPromiseState.Pending)
            {
                // Rejecting a promise that is already settled rethrows the exception to the caller
                // and does not change the state.
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(exception).Throw();
                return;
            }
            mState = EnumPromiseState.Faulted;
            mException = exception;
            if (mRejectCb == null)
            {
                // With no reject handler attached, the exception is rethrown to the caller, but
                // the state has already been set to Faulted.
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(mException).Throw();
                return;
            }
            mRejectCb?.Invoke();
            mRejectCb = null;
        }

        /// <summary>
        /// Then 执行一个任务
        /// </summary>
        /// <param name="onResolve">当 Promise 变更为成功时的回调</param>
        /// <param name="onReject">当 Promise 变更为失败时的回调</param>
        /// <typeparam name="TThenPromise">预期返回的内部类型</typeparam>
        /// <typeparam name="TThenPromiseResult">预期返回的内部的值类型</typeparam>
        /// <typeparam name="TCurPromiseResult">返回的结果 强转得到类型</typeparam>
        /// <returns>预期返回的内部类型</returns>
        internal TThenPromise DoThen<TThenPromise, TThenPromiseResult, TCurPromiseResult>(Delegate onResolve, Delegate? onReject) where TThenPromise : PromiseAwait, new()
        {
            var thenPromise = new TThenPromise();

            // The default onResolve returns its input, so a Catch-only link passes the value on
            // unchanged.
            onResolve = onResolve ?? new Func<TThenPromiseResult, TThenPromiseResult>((value) => value);
            // The default onReject rethrows, so the exception is caught below and rejects the
            // chained promise.
            onReject = onReject ?? new Action<Exception>(exception => { throw exception; });

            // When already settled, the handler runs at once rather than being queued.
            if (mState is not EnumPromiseState.Pending)
            {
                try
                {
                    if (mState == EnumPromiseState.Succeeded)
                    {
                        var thenResolveResult = DoThenDelegate<TThenPromise, TCurPromiseResult, TThenPromiseResult>("onResolve", onResolve, (TCurPromiseResult)mResult!);
                        DoDelegateResult<TThenPromise, TThenPromiseResult>(thenPromise, thenResolveResult, thenPromise.DoResolve, thenPromise.DoReject);
                    }
                    else if (mState == EnumPromiseState.Faulted)
                    {
                        // ReSharper disable once RedundantCast
                        var thenRejectResult = DoThenDelegate<TThenPromise, Exception, TThenPromiseResult>("onReject", onReject, (Exception)mException!);
                        DoDelegateResult<TThenPromise, TThenPromiseResult>(thenPromise, thenRejectResult, thenPromise.DoResolve, thenPromise.DoReject);
                    }

                }
                catch (Exception e)
                {
                    // The chained promise is rejected after a delay, giving the caller time to
                    // attach a handler before DoReject would throw for lack of one.
                    DelayDoReject(thenPromise, e);
                }
            }
            else
            {
                // Both callbacks are attached while pending; only the one that matches the outcome
                // runs.
                mResolveCb += () =>
                {
                    try
                    {
                        var thenResolveResult = DoThenDelegate<TThenPromise, TCurPromiseResult, TThenPromiseResult>("onResolve", onResolve, (TCurPromiseResult)mResult!);
                        DoDelegateResult<TThenPromise, TThenPromiseResult>(thenPromise, thenResolveResult, thenPromise.DoResolve, thenPromise.DoReject);
                    }
                    catch (Exception e)
                    {
                        // Rejects synchronously; if nothing has been chained onto thenPromise yet,
                        // DoReject throws from inside this callback.
                        thenPromise.DoReject(e);
                    }
                }; 
                mRejectCb += () =>
                {
                    try
                    {
                        // ReSharper disable once RedundantCast
                        var thenRejectResult = DoThenDelegate<TThenPromise, Exception, TThenPromiseResult>("onReject", onReject, (Exception) mException!);
                        
                        DoDelegateResult<TThenPromise, TThenPromiseResult>(thenPromise, thenRejectResult, thenPromise.DoResolve, thenPromise.DoReject);
                    }
                    catch (Exception e)
                    {
                        thenPromise.DoReject(e);
                    }
                };
            }

            return thenPromise;
        }

        private async void DelayDoReject(PromiseAwait thenPromise, Exception e)
        {
            await Task.Delay(1);
            thenPromise.DoReject(e);
        }

        /// <summary>
        /// Do then Delegate
        /// </summary>
        /// <param name="delegateName">参数名称</param>
        /// <param name="promiseDelegate">promise方法</param>
        /// <param name="promiseDelegateArg">传递参数</param>
        /// <typeparam name="TPromise">Promise</typeparam>
        /// <typeparam name="TPromiseDelegateArg">Promise Delegate Arg Type</typeparam>
        /// <typeparam name="TPromiseDelegateResult">Promise Delegate Result Type</typeparam>
        /// <returns>Promise</returns>
        /// <exception cref="Exception">传递无效的函数</exception>
        private object? DoThenDelegate<TPromise, TPromiseDelegateArg, TPromiseDelegateResult>(string delegateName, Delegate promiseDelegate, TPromiseDelegateArg promiseDelegateArg)
        {
            object? val = null;
            // Handlers are tried by exact delegate type; a shape that matches none of the branches
            // throws.
            if (promiseDelegate == null) return null;
            
            // Handlers that take no argument ignore the value; a plain Action results in null
            // being passed on.
            if (promiseDelegate is Action action)
            {
                action.Invoke();
            }
            else if (promiseDelegate is Action<TPromiseDelegateArg> actionArg)
            {
                actionArg.Invoke(promiseDelegateArg);
            }
            else if (promiseDelegate is Func<TPromiseDelegateResult> func)
            {
                val = func.Invoke();
            }
            else if (promiseDelegate is Func<TPromise> funcPromise)
            {
                val = funcPromise.Invoke();
            }
            else if (promiseDelegate is Func<TPromiseDelegateArg, TPromiseDelegateResult> funcArg)
            {
                val = funcArg.Invoke(promiseDelegateArg);
            }
            else if (promiseDelegate is Func<TPromiseDelegateArg, TPromise> funcPromiseArg)
            {
                val = funcPromiseArg.Invoke(promiseDelegateArg);
            }
            else
            {
                throw new Exception("Must Set Then Arg <" + delegateName + "> is Delegate");
            } 
            return val;
        }

        /// <summary>
        /// 递归调用等待 Result 是 Promise 的结果
        /// </summary>
        /// <param name="promise">作用域Promise</param>
        /// <param name="x">Promise Or Value</param>
        /// <param name="resolve">当 Promise 变更为成功时的回调</param>
        /// <param name="reject">当 Promise 变更为失败时的回调</param>
        /// <typeparam name="TPromise">Promise</typeparam>
        /// <typeparam name="TPromiseResult">Promise Result</typeparam>
        /// <exception cref="Exception">Loop Promise</exception>
        private void DoDelegateResult<TPromise, TPromiseResult>(TPromise promise, object? x, Action<object> resolve, Action<Exception> reject) where TPromise : PromiseAwait, new()
        {
            // A handler returning the promise it feeds would never settle, so this case throws.
            if (ReferenceEquals(promise, x))
            {
                throw new Exception("Loop Promise"); 
            }

            // A returned promise of the same type is awaited, and its result is checked again in
            // case it is itself a promise.
            if (x is TPromise thenXPromise)
            {
                thenXPromise.DoThen<TPromise, TPromiseResult, TPromiseResult>(new Action<TPromiseResult>(result => { DoDelegateResult<TPromise, TPromiseResult>(promise, result, resolve, reject); })
                , new Action<Exception>((exception) =>
                {
                    reject.Invoke(exception);
                }));
            }
            else
            {
                // Any other value, including null, resolves the chained promise directly.
                resolve.Invoke(x);
            }
        }

        /// <summary>
        /// UnsafeOnCompleted
        /// </summary>
        /// <param name="continuation">迭代执行委托</param>
        public void UnsafeOnCompleted(Action continuation)
        {
            // Await continuations run on success and on rejection, so an awaiting method resumes.
            mResolveCb += continuation;
            mRejectCb += continuation;
        }

        /// <summary>
        /// OnCompleted
        /// </summary>
        /// <param name="continuation">迭代执行委托</param>
        public void OnCompleted(Action continuation)
        {
            mResolveCb += continuation;
            mRejectCb += continuation;
        }

        /// <summary>
        /// Await 的获取方式
        /// </summary>
        /// <returns>从 OnCompleted方法 添加的 异步迭代方法</returns>
        protected PromiseAwait GetAwaiter()
        {
            // The promise is its own awaiter, which lets await use IsCompleted, OnCompleted and
            // GetResult on it.
            return this;
        }

        /// <summary>
        /// 获取结果
        /// </summary>
        protected object? GetResult()
        {
            // Returns the stored value even when faulted, where it is null.
            return mResult;
        }
    }
}
