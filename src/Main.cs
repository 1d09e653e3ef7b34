/*
 * A Unity entry point that, on Start, launches the game framework before asking the procedure
 * manager to run the initial procedure.
 */
using UnityEngine;
using RENRINO.Unity.FrameWork;
using RENRINO.Unity.Project.Procedure;
using RENRINO.Unity.Project.UI;
using RENRINO.Core.Promise;
using RENRINO.Unity.Project.LocalStorage;
using RENRINO.Core.Util;
using UnityEngine.Networking;
using RENRINO.Unity.Project.Event;
using Sirenix.OdinInspector;
using RENRINO.Unity.Project.Load;

public class Main : MonoBehaviour
{
    // Start is called before the first frame update
    private void Start()
    {
        GameFrameWork.Launch();
        FrameWork.ProcedureMgr.Run(ProcedureDefine.PROCEDURE_INIT);
    }
}
