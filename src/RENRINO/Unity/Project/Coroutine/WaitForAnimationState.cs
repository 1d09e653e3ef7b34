/*
 * Lets a coroutine wait while a legacy AnimationState stays enabled. Unity calls MoveNext each
 * frame, and the waiting coroutine resumes once it returns false.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Animations;

namespace RENRINO.Unity.Project.Coroutine {
    public class WaitForAnimationState : IEnumerator {

        private AnimationState mAnimationState;

        public WaitForAnimationState ( AnimationState animationState ) {

            mAnimationState = animationState;
        }    // WaitForAnimationState( )

        public object Current => null;
        public bool MoveNext( ) {
            return mAnimationState.enabled;
        }    // MoveNext
        
        public void Reset ( ) { }
    }    // WaitForAnimationState
}    // RENRINO.Unity.Project.Coroutine
