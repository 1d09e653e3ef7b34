/*
 * Plays the set clip on the animator each time the object is enabled; WaitPlay returns a Promise
 * that resolves after the clip's length in seconds.
 */
using System.Collections;
using RENRINO.Core.Promise;
using RENRINO.Unity.FrameWork;
using UnityEngine;

public class AnimatorEffect : MonoBehaviour
{
    public Animator animator;
    public AnimationClip clip;

    private void OnEnable()
    {
        animator.Play(clip.name);
    }

    public Promise WaitPlay()
    {
        return FrameWork.CoroutineMgr.ToPromise(ClipLength());
    }

    public IEnumerator ClipLength()
    {
        yield return new WaitForSeconds(clip.length);
    }
}
