/*
 * Gate in the launch sequence that asks the Ohayoo SDK for a real-name result and moves on to
 * user-info caching unless the result is a failure. On failure it shows a centered tip and emits
 * an event carrying a retry action. The state stays where it is until that action runs the check
 * again.
 */
using RENRINO.Core.Promise;
using RENRINO.Unity.FrameWork;
using RENRINO.Unity.Project.Procedure;
using RENRINO.Unity.SDK;
using static RENRINO.Unity.SDK.User;
using System;
using UnityEngine;


[RegisterProcedureState(ProcedureDefine.PROCEDURE_CHECK_REAL_NAME, ProcedureDefine.PROCEDURE_CACHE_USER_INFO)]
public class Procedure_CheckRealName : ProcedureState
{
    protected override async void OnEnter()
    {
        Debug.Log("Procedure_CheckRealName OnEnter");
        FrameWork.EventMgr.EmitInCurFrame(EnumUIEvent.eRefreshLoadProgressMsg, EnumLaunchProgress.eBeginCheckRealName);

        await CheckRealName();
    }

    protected override void OnUpdate(float dt)
    {

    }

    protected override void OnLeave()
    {
        Debug.Log("Procedure_CheckRealName OnLeave");
        FrameWork.EventMgr.EmitInCurFrame(EnumUIEvent.eRefreshLoadProgressMsg, EnumLaunchProgress.eEndCheckRealName);
    }

    private async Promise CheckRealName()
    {
        var result = await CheckSDKRealName();
        // Only eFail blocks progress; any other result, not just a success value, counts as
        // passing.
        if (result == EnumRealNameResult.eFail)
        {
            FrameWork.UIMgr.ShowTipInCenter<Logic.Tips.NormalTips, string>("实名认证失败, 点击进入游戏重新认证");
            // The retry callback ignores the promise it starts, so a second failure simply repeats
            // this tip-and-retry cycle.
            FrameWork.EventMgr.EmitInCurFrame(EnumUIEvent.eShowStartGameButton, new Action(() => {
                CheckRealName();
            }));
        }
        else
        {
            ToNextState(ProcedureDefine.PROCEDURE_CACHE_USER_INFO);
        }
    }

    private Promise<EnumRealNameResult> CheckSDKRealName()
    {
        // Adapts the SDK's callback-style Run into a promise that resolves with the Ohayoo check's
        // result.
        return new Promise<EnumRealNameResult>((resolve) =>
        {
            GameFrameWork.SDKMgr.Run<Ohayoo>(async (sdk) =>
            {
                var result = await sdk.RealName.CheckRealName();
                resolve(result);
            });
        });
        
    }
}
