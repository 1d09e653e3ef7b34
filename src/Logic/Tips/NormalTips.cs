/*
 * A tip popup. Show writes the message and puts the tip at InitPosition fully visible. After a
 * 2-second delay, PlayAction moves it 300 units above InitPosition while fading it out over 1
 * second, and then runs the callback. StopAction kills the running sequence, and Hide clears the
 * text and hides the tip.
 */
using System;
using RENRINO.Unity.Project.UI.Tip;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Logic.Tips
{
    [TipUrl("Prefabs/Tips/NormalTips")]
    public class NormalTips : MonoBehaviour, ITip
    {
        public Vector3 InitPosition { get; set; }

        [SerializeField] private CanvasGroup canvasGroup;
        [SerializeField] private Text content;

        private Sequence mSequence;

        public void Show<TMsg>(TMsg msg)
        {
            // Any message type is accepted and shown through its ToString.
            content.text = msg.ToString();

            transform.position = InitPosition;
            canvasGroup.alpha = 1;
        }

        public void Hide()
        {
            content.text = "";

            transform.position = Vector3.zero;
            canvasGroup.alpha = 0;
        }

        public void PlayAction(Action finishCb)
        {
            // Each call replaces mSequence, so StopAction reaches only the latest sequence.
            mSequence = DOTween.Sequence();

            mSequence.SetDelay(2);

            // The target is taken from InitPosition rather than the current position; the Join on
            // the next line runs the fade at the same time as the move.
            mSequence.Append(transform.DOMoveY(InitPosition.y + 300, 1));
            mSequence.Join(canvasGroup.DOFade(0, 1));
            // Runs only after the move and fade finish; StopAction kills the sequence, so a
            // stopped tip never calls back.
            mSequence.AppendCallback(() => { finishCb?.Invoke(); });

            mSequence.Play();
        }

        public void StopAction()
        {
            mSequence?.Kill();
        }
    }
}
