/*
 * First launch step: it opens the launch window, loads the Login scene in single mode so it
 * replaces the open scenes, and moves on to the SDK state.
 */
using RENRINO.Unity.FrameWork;
using RENRINO.Unity.Project.Procedure;
using Newtonsoft.Json;
using System;
using UnityEngine;

[RegisterProcedureState(ProcedureDefine.PROCEDURE_INIT, ProcedureDefine.PROCEDURE_SDK)]
public class Procedure_Init : ProcedureState
{
    protected override async void OnEnter()
    {
        Debug.Log("Procedure_Init OnEnter");
        // Awaited so the launch window is open before the Login scene load and the transition.
        await FrameWork.UIMgr.Open((int)EnumWindowKey.eWinLaunch, null);

        UnityEngine.SceneManagement.SceneManager.LoadScene("Login");
        ToNextState(ProcedureDefine.PROCEDURE_SDK);
    }


    protected override void OnUpdate(float dt)
    {

    }

    protected override void OnLeave()
    {
        Debug.Log("Procedure_Init OnLeave");
    }
}
