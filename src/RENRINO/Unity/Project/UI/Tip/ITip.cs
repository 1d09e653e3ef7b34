/*
 * Tip contract: start position, show with any message type, hide, and an action ending through a
 * callback.
 */
using System;

using UnityEngine;


namespace RENRINO.Unity.Project.UI.Tip
{
    public interface ITip
    {
        Vector3 InitPosition { get;set; }
        void Hide();
        void Show<TMsg>(TMsg msg);
        
        void PlayAction(System.Action finishCb);
        void StopAction();
    }
}
