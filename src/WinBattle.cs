/*
 * Drives the battle screen. It connects the joystick to C_Battleship, and each frame it places
 * enemy markers on the radar map and points an arrow from the player ship to the nearest enemy,
 * with its distance. The build button switches to build mode unless the ship has left its idle
 * state. Attack range events hide the arrow on entry and show it again on exit.
 */
using RENRINO.Core.Promise;
using RENRINO.Unity.AutoGenerate;
using RENRINO.Unity.FrameWork;
using RENRINO.Unity.Project.Event;
using RENRINO.Unity.Project.UI;
using RENRINO.Unity.Project.UI.View;
using ExcelTable;
using Logic;
using Logic.Tips;
using System.Collections.Generic;
using UnityEngine;
using static RENRINO.Unity.FrameWork.FrameWork;


[RegisterWindow((int)EnumWindowKey.eWinBattle, "Prefabs/Windows/WinBattle", (uint)EnumWindowLayerKey.eFullScreen, EnumWindowGroup.eNormal, EnumWindowCreateMode.Singleton)]
public class WinBattle : WindowView<WinBattleBehaviour>
{
    protected override float MaskAlpha => 0;
    protected override bool IsBlockInput => false;


    private M_Battleship M_Battleship { get; set; }
    private C_Battleship C_Battleship { get; set; }
    private List<Transform> EnemyTransformList { get; set; } = new List<Transform>();

    protected override RENRINO.Core.Promise.Promise OnLoad()
    {
        // Only these two markers exist, so at most two radar contacts are drawn.
        EnemyTransformList.Add(Behavior.Transform_enemy1);
        EnemyTransformList.Add(Behavior.Transform_enemy2);

        C_Battleship = MVC.GetControl<C_Battleship>();
        M_Battleship = MVC.GetModel<M_Battleship>();
        return Promise.Resolve();
    }

    protected override void OnRegisterEvent()
    {
        // Joystick drags go straight to the controller, which moves the player ship.
        Behavior.Rocker_Rocker.OnDragEvent += C_Battleship.OnRockerDragHandler;
        Behavior.Rocker_Rocker.OnEndDragEvent += C_Battleship.OnRockerEndDragHandler;

        Behavior.Button_ToBuild.onClick.AddListener(OnClickToBuildHandler);

        EventMgr.On(EnumGameEvent.eEnterBattleRange, HandlerEnterBattleRange);
        EventMgr.On(EnumGameEvent.eExitBattleRange, HandlerExitBattleRange);
        EventMgr.On(EnumGameEvent.eEnterAttackRange, HandlerEnterAttackRange);
        EventMgr.On(EnumGameEvent.eExitAttackRange, HandlerExitAttackRange);
    }

    /// <summary>
    /// Undoes OnRegisterEvent; RemoveAllListeners also clears any other listener on the build
    /// button.
    /// </summary>
    protected override void OnUnregisterEvent()
    {
        Behavior.Rocker_Rocker.OnDragEvent -= C_Battleship.OnRockerDragHandler;
        Behavior.Rocker_Rocker.OnEndDragEvent -= C_Battleship.OnRockerEndDragHandler;

        Behavior.Button_ToBuild.onClick.RemoveAllListeners();

        EventMgr.Off(this);
    }

    protected override void OnUpdate(float dt)
    {
        UpdateRadar();
        UpdateArrow();
    }

    private void UpdateRadar()
    {
        // Walks the marker list in step with the radars: each radar takes the next marker, radars
        // beyond the marker count are skipped, and leftover markers are hidden.
        var e = EnemyTransformList.GetEnumerator();

        foreach (Game.IRadar radar in M_Battleship.Radars)
        {
            if (e.MoveNext())
            {
                var tsf = e.Current;
                tsf.gameObject.SetActive(true);
                // Scales the radar offset by map width over the radar diameter. Example:
                // RadarRange 100, offset (50, 0) and map width 400 give 50 / 200 * 400, placing
                // the marker at (100, 0).
                tsf.localPosition = radar.Offset / (TC_global.RadarRange * 2) * Behavior.Image_Map.rectTransform.sizeDelta.x;
                tsf.rotation = radar.Rotation;
            }
        }

        while (e.MoveNext())
        {
            e.Current.gameObject.SetActive(false);
        }

        Behavior.Transform_player.rotation = M_Battleship.Player.WorldRotation;
    }

    private void UpdateArrow()
    {
        var arrow = Behavior.Arrow_Arrow;
        // Does nothing while the arrow is hidden, as it is inside the attack range.
        if (!arrow.isActiveAndEnabled)
        {
            return;
        }

        if (arrow.Origin == null)
        {
            // Nodes are created on first use and reused across frames.
            arrow.Origin = new Arrow.Node();
        }
        arrow.Origin.Position = M_Battleship.Player.WorldPosition;

        if (M_Battleship.CloseEnemy != null)
        {
            if (arrow.Target == null)
            {
                arrow.Target = new Arrow.Node();
            }
            arrow.Target.Position = M_Battleship.CloseEnemy.WorldPosition;
            // The cast truncates, so 12.7 shows as 12km.
            Behavior.Text_Distance.text = $"{(int)M_Battleship.CloseEnemyDistance}km";
        }
        else
        {
            // With no nearest enemy the origin is dropped, and the next frame creates a new one.
            arrow.Origin = null;
        }
    }

    private void OnClickToBuildHandler()
    {
        // A ship that is not idle may not switch to build mode, so the controller shows the
        // warning instead.
        if (M_Battleship.IsReadyBattleRange)
        {
            C_Battleship.CantSwitchToBuildMode();
            return;
        }

        C_Battleship.SwitchToBuildMode();
        // After the game mode switches, this window closes and the build window opens.
        FrameWork.UIMgr.Close((int)EnumWindowKey.eWinBattle);
        FrameWork.UIMgr.Open((int)EnumWindowKey.eWinBuild);
    }

    private void HandlerEnterBattleRange()
    {

    }

    private void HandlerExitBattleRange()
    {

    }

    private void HandlerEnterAttackRange()
    {
        // The arrow is hidden inside attack range and shown again on leaving it.
        Behavior.Arrow_Arrow.gameObject.SetActive(false);
    }

    private void HandlerExitAttackRange()
    {
        Behavior.Arrow_Arrow.gameObject.SetActive(true);
    }
}
