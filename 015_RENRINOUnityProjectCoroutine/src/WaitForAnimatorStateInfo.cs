using System.Collections;
using UnityEngine;

namespace RENRINO.Unity.Project.Coroutine {
    public class WaitForAnimatorStateInfo : IEnumerator {

        /// <summary>
        /// AnimatorStateInfo is a struct, so this field holds the value passed to the constructor.
        /// </summary>
        private AnimatorStateInfo mAnimatorStateInfo;

        public WaitForAnimatorStateInfo ( AnimatorStateInfo animatorStateInfo ) {

            mAnimatorStateInfo = animatorStateInfo;
        }    // WaitForAnimatorStateInfo( )

        public object Current => null;
        
        /// <summary>
        /// Keeps waiting while normalizedTime is below 1.0. For example, 0.5 waits and 1.0
        /// finishes.
        /// </summary>
        public bool MoveNext( ) {
            return mAnimatorStateInfo.normalizedTime < 1.0f; 
        }    // MoveNext

        public void Reset ( ) {
        }     
    }    // WaitForAnimatorStateInfo
}    // RENRINO.Unity.Project.Coroutine
