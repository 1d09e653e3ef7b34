/*
 * Runs Unity coroutines from code that is not itself a MonoBehaviour. On first use it creates a
 * hidden host object, and every start and stop call is passed to that host's component. ToPromise
 * wraps an enumerator in a Promise: the Promise's executor starts the enumerator on the same host
 * and resolves once it finishes.
 */
using System;
using UnityEngine;
using System.Collections;
using RENRINO.Core.Promise;

namespace RENRINO.Unity.Project.Coroutine {
    public class Coroutine {

        private Behaviour mCoroutineBehaviour = null;
        private Behaviour CoroutineBehaviour {
            // The host is created lazily on first access, so each Coroutine instance owns a
            // separate host object.
            get => mCoroutineBehaviour ?? ( mCoroutineBehaviour = CreateBehavior( ));
        }

        public Promise ToPromise ( IEnumerator routine ) {
            return new Promise( ( Action resolve )=> {
                StartCoroutine( RunPromiseEnumerator( routine, resolve ));
            });
        }

        private IEnumerator RunPromiseEnumerator( IEnumerator routine,
                                                 Action       finishCb ) {
            // Yielding the enumerator makes Unity run it as a nested coroutine and resume here
            // only after it completes.
            yield return routine;
            finishCb.Invoke( );
        }    // RunPromiseEnumerator( )
        
        public UnityEngine.Coroutine StartCoroutine ( IEnumerator routine ) {
            return CoroutineBehaviour.StartCoroutine( routine );
        }    // StartCoroutine( )

        public void StopCoroutine ( IEnumerator routine ) {
            CoroutineBehaviour.StopCoroutine( routine );
        }    // StopCoroutine( )

        public void StopCoroutine ( UnityEngine.Coroutine coroutine ) {
            CoroutineBehaviour.StopCoroutine( coroutine );
        }    // StopCoroutine( )

        public void StopAllCoroutine ( ) {
            CoroutineBehaviour.StopAllCoroutines( );
        }    // StopAllCoroutine( )

        private Behaviour CreateBehavior ( ) {
            var gameObject           = new GameObject( "[Coroutine]" );
            var coroutineBehaviour    = gameObject.AddComponent<Behaviour>( );
            
            // Keeps the host alive across scene loads so running coroutines are not cut off.
            GameObject.DontDestroyOnLoad( gameObject );
            
            return coroutineBehaviour;
        }    // CreateBehavior( )

        /// <summary>
        /// Empty, since Unity only needs some MonoBehaviour instance to host StartCoroutine.
        /// </summary>
        private class Behaviour : MonoBehaviour {
        
        }    // Behaviour




    }    // Coroutine
}    // RENRINO.Unity.Project.Coroutine
