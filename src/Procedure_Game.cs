/*
 * Entry into gameplay. It loads the Game scene additively on top of the current one and swaps the
 * launch window for the top and battle windows. On leaving it unloads that scene by name.
 */
using RENRINO.Unity.FrameWork;
using RENRINO.Unity.Project.Procedure;
using System;
using UnityEngine;


[RegisterProcedureState(ProcedureDefine.PROCEDURE_GAME, ProcedureDefine.PROCEDURE_LOGIN)]
public class Procedure_Game : ProcedureState
{
    protected override async void OnEnter()
    {
        Debug.Log("Procedure_Game OnEnter");
        FrameWork.EventMgr.EmitInCurFrame(EnumUIEvent.eRefreshLoadProgressMsg, EnumLaunchProgress.eEnterGame);
        UnityEngine.SceneManagement.SceneManager.LoadScene("Game", UnityEngine.SceneManagement.LoadSceneMode.Additive);



        // The windows open one after another, and the launch window closes only after both are
        // open. The loading UI therefore stays visible until the game UI exists.
        await FrameWork.UIMgr.Open((int)EnumWindowKey.eWinTop, null);
        await FrameWork.UIMgr.Open((int)EnumWindowKey.eWinBattle, null);
        await FrameWork.UIMgr.Close((int)EnumWindowKey.eWinLaunch);
    }

    protected override void OnUpdate(float dt)
    {

    }

    protected override void OnLeave()
    {
        Debug.Log("Procedure_Game OnLeave");

        UnityEngine.SceneManagement.SceneManager.UnloadSceneAsync(UnityEngine.SceneManagement.SceneManager.GetSceneByName("Game"));
    }

}
