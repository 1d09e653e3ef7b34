using UnityEngine;
using RENRINO.Unity.FrameWork;
using RENRINO.Unity.AutoGenerate;
using System;
using RENRINO.Unity.Project.UI;
using RENRINO.Unity.Project.Procedure;
using RENRINO.Unity.Project.Load;
using UnityEngine.UI;
using DG.Tweening;
using Unity.VisualScripting;
using RENRINO.Core.Promise;

/// <summary>
/// A notice that slides in from the left, holds for three seconds, slides back out, and then
/// resolves the promise returned by Show.
/// </summary>
public class WinTop_Tip : MonoBehaviour
{
    private WinTop_TipBehaviour mBehaviour = null;
    private WinTop_TipBehaviour Behaviour => mBehaviour ??= GetComponent<WinTop_TipBehaviour>();

    private Sequence Sequence { get; set; }

    private Action ShowCallback { get; set; }

    private void Awake()
    {
        // The sequence is built once, paused and kept after it completes, and each Show restarts
        // it. It takes -Screen.width at Awake, so a later change in width is not reflected on exit.
        Sequence = DOTween.Sequence().SetAutoKill(false).Pause();
        Sequence.Append(Behaviour.Transform_Layout.DOLocalMoveX(0, 0.5f));
        Sequence.AppendInterval(3f);
        Sequence.Append(Behaviour.Transform_Layout.DOLocalMoveX(-Screen.width, 0.5f));
        Sequence.AppendCallback(() =>
        {
            ShowCallback?.Invoke();
        });
    }

    /// <summary>
    /// The kept sequence is not killed on completion, so it goes with the tip.
    /// </summary>
    private void OnDestroy()
    {
        Sequence?.Kill();
    }

    public Promise Show(string msg, int type)
    {
        Sprite sprite = null;
        if (type == 1)
        {
            sprite = Behaviour.Image_Green.sprite;
        }
        else
        {
            sprite = Behaviour.Image_Red.sprite;
        }
        Behaviour.Image_Icon.sprite = sprite;
        Behaviour.Text_Msg.text = msg;
        // Moves the layout to the off-screen start point, keeping the current y, before each play.
        Behaviour.Transform_Layout.localPosition = new Vector3(-Screen.width, Behaviour.Transform_Layout.localPosition.y);
        return new Promise((resolve) =>
        {
            // A second Show before the first finishes replaces this callback, so only the latest
            // promise is resolved.
            ShowCallback = resolve;
            Sequence.Restart();
        });
    }
}
