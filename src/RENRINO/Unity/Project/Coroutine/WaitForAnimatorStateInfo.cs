using System.Collections;
using UnityEngine;

namespace RENRINO.Unity.Project.Coroutine {
    public class WaitForAnimatorStateInfo : IEnumerator {

        /// <summary>
        /// AnimatorStateInfo is a struct, a copy that never changes, so the state is read afresh
        /// from the animator at each check.
        /// </summary>
        private Animator mAnimator;
        private int mLayerIndex;

        public WaitForAnimatorStateInfo ( Animator animator, int layerIndex = 0 ) {

            mAnimator = animator;
            mLayerIndex = layerIndex;
        }    // WaitForAnimatorStateInfo( )

        public object Current => null;
        
        /// <summary>
        /// Keeps waiting while normalizedTime is below 1.0. For example, 0.5 waits and 1.0
        /// finishes.
        /// </summary>
        public bool MoveNext( ) {
            return mAnimator.GetCurrentAnimatorStateInfo( mLayerIndex ).normalizedTime < 1.0f; 
        }    // MoveNext

        public void Reset ( ) {
        }     
    }    // WaitForAnimatorStateInfo
}    // RENRINO.Unity.Project.Coroutine
