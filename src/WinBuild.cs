/*
 * Lets the player page through battleship parts four at a time, using a fixed pool of four
 * WinBuild_Part items. OnLoad gets the battleship model and control, then builds the pool, wiring
 * each item's add and drag callbacks straight to C_Battleship. OnShow goes back to the first page
 * and fills the slots from M_Battleship.BattleshipPartList. The eUpdateBattleshipPart event
 * refills the current page, and the left and right buttons move between pages. The battle button
 * switches the control to battle mode, then swaps this window for the battle window.
 */
using RENRINO.Core.Promise;
using RENRINO.Unity.FrameWork;
using RENRINO.Unity.Project.Load;
using RENRINO.Unity.Project.UI;
using RENRINO.Unity.Project.UI.View;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using static DG.Tweening.DOTweenModuleUI;


[RegisterWindow((int)EnumWindowKey.eWinBuild, "Prefabs/Windows/WinBuild", (uint)EnumWindowLayerKey.eFullScreen, EnumWindowGroup.Fixed, EnumWindowCreateMode.Singleton)]
public class WinBuild : WindowView<RENRINO.Unity.AutoGenerate.WinBuildBehaviour>
{
    private List<WinBuild_Part> BuildParts { get; } = new List<WinBuild_Part>();
    /// <summary>
    /// This is both the page size and the pool size; UpdateBuildPart reads BuildParts[0..3], so the
    /// pool must hold exactly this many items.
    /// </summary>
    private const int ShowBattleshipPartCount = 4;   //每次可以展示的部件数量

    protected override float MaskAlpha => 0f;

    protected override bool IsBlockInput => false;

    private M_Battleship M_Battleship { get; set; }
    private C_Battleship C_Battleship { get; set; }

    //当前显示的部件索引
    private int ShowIndex { get; set; } = 0;
    //最小索引
    private int ShowMinIndex => 0;
    //最大索引
    private int ShowMaxIndex => (M_Battleship.BattleshipPartList.Count - 1) / ShowBattleshipPartCount;

    protected override Promise OnLoad()
    {
        M_Battleship = MVC.GetModel<M_Battleship>();
        C_Battleship = MVC.GetControl<C_Battleship>();

        // The creation promise is returned, so loading counts as done only once the pool has been
        // built.
        return CreateBattleshipPart();
    }

    protected override void OnRegisterEvent()
    {
        Behavior.Button_ToBattle.onClick.AddListener(OnClickToBattleHandler);
        Behavior.Button_Left.onClick.AddListener(OnClickLeftHandler);
        Behavior.Button_Right.onClick.AddListener(OnClickRightHandler);

        FrameWork.EventMgr.On(EnumUIEvent.eUpdateBattleshipPart, UpdateBuildPart);
    }

    protected override void OnUnregisterEvent()
    {
        Behavior.Button_ToBattle.onClick.RemoveAllListeners();
        Behavior.Button_Left.onClick.RemoveAllListeners();
        Behavior.Button_Right.onClick.RemoveAllListeners();

        FrameWork.EventMgr.Off(this);
    }

    protected override void OnShow(object data)
    {
        // Each show starts again from the first page, whatever page was open before.
        ShowIndex = 0;
        UpdateBuildPart();
        UpdateButtonVisible();
    }

    private async Promise CreateBattleshipPart()
    {
        // One call loads ShowBattleshipPartCount instances; each one is put under the content
        // transform before its callbacks are set.
        var assets = await FrameWork.LoadMgr.LoadGameObject("prefabs/WindowItems/WinBuild_Part", ShowBattleshipPartCount).GetAwaiter();
        foreach (var assetObj in assets)
        {
            assetObj.transform.SetParent(Behavior.Transform_Content);
            var scrollViewItem = assetObj.GetComponent<WinBuild_Part>();
            scrollViewItem.OnAddClickEvent = C_Battleship.AddBattleshipPart;
            scrollViewItem.OnBeginDragEvent = C_Battleship.BeginDragPartHandler;
            scrollViewItem.OnDragEvent = C_Battleship.DragPartHandler;
            scrollViewItem.OnEndDragEvent = C_Battleship.EndDragPartHandler;
            BuildParts.Add(scrollViewItem);
        }
    }

    private void UpdateBuildPart()
    {
        for (int i = 0; i < ShowBattleshipPartCount; i++)
        {
            var buildPart = BuildParts[i];
            // Slot i on page p shows part p*4+i, so page 1, slot 2 shows part 6; slots past the
            // end of the list are hidden, so the last page can show fewer than four.
            var index = ShowIndex * ShowBattleshipPartCount + i;
            var hasPart = index < M_Battleship.BattleshipPartList.Count;
            buildPart.gameObject.SetActive(hasPart);
            if (hasPart)
            {
                var battleshipPart = M_Battleship.BattleshipPartList[index];
                buildPart.UpdatePart(battleshipPart);
            }
        }
    }

    private void OnClickToBattleHandler()
    {
        // The mode switch comes first, then this window closes before the battle window opens.
        C_Battleship.SwitchToBattleMode();
        FrameWork.UIMgr.Close((int)EnumWindowKey.eWinBuild);
        FrameWork.UIMgr.Open((int)EnumWindowKey.eWinBattle);
    }

    private void OnClickLeftHandler()
    {
        // Clamped so a press on page 0 keeps the index at 0 while still redrawing.
        ShowIndex = Math.Max(ShowMinIndex, ShowIndex - 1);
        UpdateBuildPart();
        UpdateButtonVisible();
    }
    private void OnClickRightHandler()
    {
        ShowIndex = Math.Min(ShowMaxIndex, ShowIndex + 1);
        UpdateBuildPart();
        UpdateButtonVisible();
    }

    private void UpdateButtonVisible()
    {
        // Each arrow is hidden at its end; with one page or none, both are hidden because min and
        // max are both 0.
        Behavior.Button_Left.gameObject.SetActive(ShowIndex != ShowMinIndex);
        Behavior.Button_Right.gameObject.SetActive(ShowIndex != ShowMaxIndex);
    }
}
