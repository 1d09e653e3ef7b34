using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

// ReSharper disable once CheckNamespace
namespace RENRINO.Core.Promise.Core
{
    /// <summary>
    /// PromiseBuilder
    /// </summary>
    public struct PromiseBuilder
    {
        /// <summary>
        /// Create
        /// </summary>
        /// <returns>PromiseBuilder</returns>
        public static PromiseBuilder Create() => new() {Task = new Promise()};

        /// <summary>
        /// task
        /// </summary>
        // ReSharper disable once UnusedAutoPropertyAccessor.Global
        public Promise? Task { get; private set; }
        
        /// <summary>
        /// SetException.
        /// </summary>
        /// <param name="exception">Exception</param>
        public void SetException(Exception exception)
        {
            // Rejecting the method's promise rethrows this exception if nothing is attached to it
            // yet.
            Task!.DoReject(exception);
        }
        
        /// <summary>
        /// SetResult
        /// </summary>
        public void SetResult()
        {
            // A void-style async method resolves its Promise with null.
            Task!.DoResolve(null);
        }

        /// <summary>
        /// Start
        /// </summary>
        /// <param name="stateMachine">state machine</param>
        /// <typeparam name="TStateMachine">state machine</typeparam>
        public void Start<TStateMachine>(ref TStateMachine stateMachine) where TStateMachine : IAsyncStateMachine
        {
            // Runs the state machine synchronously on the caller's thread up to its first await
            // that has not finished.
            stateMachine.MoveNext();
        }   
        
        /// <summary>
        /// SetStateMachine
        /// </summary>
        /// <param name="stateMachine">state machine</param>
        // ReSharper disable once UnusedParameter.Global
        public void SetStateMachine(IAsyncStateMachine stateMachine)
        {}

        /// <summary>
        /// AwaitOnCompleted
        /// </summary>
        public void AwaitOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : INotifyCompletion where TStateMachine : IAsyncStateMachine
        {
            // The boxed state machine resumes the method when the awaited value completes.
            awaiter.OnCompleted(((IAsyncStateMachine) stateMachine).MoveNext);
        }

        /// <summary>
        /// AwaitUnsafeOnCompleted
        /// </summary>
        public void AwaitUnsafeOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : ICriticalNotifyCompletion where TStateMachine : IAsyncStateMachine
        {
            awaiter.UnsafeOnCompleted(((IAsyncStateMachine) stateMachine).MoveNext);
        }
    }
    
    /// <summary>
    /// PromiseBuilder
    /// </summary>
    /// <typeparam name="T">Promise的传递值类型</typeparam>
    public struct PromiseBuilder<T>
    {
        /// <summary>
        /// Create
        /// </summary>
        /// <returns>PromiseBuilder</returns>
        public static PromiseBuilder<T> Create() => new() {Task = new Promise<T>()};

        /// <summary>
        /// task
        /// </summary>
        // ReSharper disable once UnusedAutoPropertyAccessor.Global
        public Promise<T>? Task { get; private set; }
        
        /// <summary>
        /// SetException.
        /// </summary>
        /// <param name="exception">Exception</param>
        public void SetException(Exception exception)
        {
            // Rejecting with no handler attached rethrows to the caller of the state machine.
            Task!.DoReject(exception);
        }
        
        /// <summary>
        /// SetResult
        /// </summary>
        // ReSharper disable once ParameterHidesMember
        public void SetResult(T result)
        {
            // The result is stored boxed as object and cast back when read with GetResult.
            Task!.DoResolve(result);
        }

        /// <summary>
        /// Start
        /// </summary>
        /// <param name="stateMachine">state machine</param>
        /// <typeparam name="TStateMachine">state machine</typeparam>
        public void Start<TStateMachine>(ref TStateMachine stateMachine) where TStateMachine : IAsyncStateMachine
        {
            // The caller's thread runs the method body until its first pending await.
            stateMachine.MoveNext();
        }   
        
        /// <summary>
        /// SetStateMachine
        /// </summary>
        /// <param name="stateMachine">state machine</param>
        // ReSharper disable once UnusedParameter.Global
        public void SetStateMachine(IAsyncStateMachine stateMachine)
        {}

        /// <summary>
        /// AwaitOnCompleted
        /// </summary>
        public void AwaitOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : INotifyCompletion where TStateMachine : IAsyncStateMachine
        {
            // The boxed state machine resumes the method when the awaited value completes.
            awaiter.OnCompleted(((IAsyncStateMachine) stateMachine).MoveNext);
        }

        /// <summary>
        /// AwaitUnsafeOnCompleted
        /// </summary>
        public void AwaitUnsafeOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : ICriticalNotifyCompletion where TStateMachine : IAsyncStateMachine
        {
            awaiter.UnsafeOnCompleted(((IAsyncStateMachine) stateMachine).MoveNext);
        }
    }
}
