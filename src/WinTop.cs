/*
 * Heads-up display with the battleship's current stats, two item counters, a distance countdown
 * and pop-up tips. Stats and counters refresh on show and on their update events. The distance
 * goes down every frame by elapsed time. Each tip event loads its own tip object, waits for its
 * Show promise, then unloads it.
 */
using RENRINO.Core.Promise;
using RENRINO.Unity.FrameWork;
using RENRINO.Unity.Project.Load;
using RENRINO.Unity.Project.UI;
using RENRINO.Unity.Project.UI.View;
using DG.Tweening;
using UnityEngine;

[RegisterWindow((int)EnumWindowKey.eWinTop, "Prefabs/Windows/WinTop", (uint)EnumWindowLayerKey.eHud, EnumWindowGroup.Fixed)]
public class WinTop : WindowView<RENRINO.Unity.AutoGenerate.WinTopBehaviour>
{
    protected override float MaskAlpha => 0f;

    protected override bool IsBlockInput => false;

    /// <summary>
    /// Starts at 1,000,000 and drops mDistanceSpeed per second; after 10 seconds it reads 999,080,
    /// shown cut down to an int.
    /// </summary>
    private float mDistance = 1000000;
    private float mDistanceSpeed = 92f;

    private M_Battleship mM_Battleship => MVC.GetModel<M_Battleship>();
    private M_Global mM_Global => MVC.GetModel<M_Global>();

    protected override Promise OnLoad()
    {
        // Seeded with "0" because UpdateGoldAndOre parses this text as the starting value for its
        // count tween.
        Behavior.Text_GoldCount.text = $"0";
        Behavior.Text_Gold2Count.text = $"0";
        return base.OnLoad();
    }

    protected override void OnRegisterEvent()
    {
        FrameWork.EventMgr.On(EnumUIEvent.eUpdateBattleshipProperty, UpdateFixedProperty);
        FrameWork.EventMgr.On(EnumUIEvent.eUpdateGoldAndOre, UpdateGoldAndOre);
        FrameWork.EventMgr.On<string, int>(EnumUIEvent.eShowBattleshipTip, ShowBattleshipTip);
        Behavior.Button_HeadIcon.onClick.AddListener(OnClickHeadIconHandler);
    }
    protected override void OnUnregisterEvent()
    {
        FrameWork.EventMgr.Off(this);
        Behavior.Button_HeadIcon.onClick.RemoveListener(OnClickHeadIconHandler);
    }

    protected override void OnShow(object data)
    {
        UpdateFixedProperty();
        UpdateGoldAndOre();
    }
    protected override void OnUpdate(float dt)
    {
        mDistance -= dt * mDistanceSpeed;
        Behavior.Text_Temp.text = $"距离下一个星球<color={"#28FFAC"}>{(int)mDistance}</color>km";
    }



    private void UpdateFixedProperty()
    {
        Behavior.Text_Hp.text = mM_Battleship.PlayerBattleshipProperty.CurHp.ToString();
        Behavior.Text_Attack.text = mM_Battleship.PlayerBattleshipProperty.CurAttack.ToString();
        Behavior.Text_Defense.text = mM_Battleship.PlayerBattleshipProperty.CurDefense.ToString();
        Behavior.Text_Energy.text = mM_Battleship.PlayerBattleshipProperty.CurEnergy.ToString();
        Behavior.Text_Power.text = mM_Battleship.PlayerBattleshipProperty.CurPower.ToString();
        Behavior.Text_Wight.text = mM_Battleship.PlayerBattleshipProperty.CurWight.ToString();
        // The bar fills to 1 minus EnergyProgress, so a progress of 0.25 shows a 0.75 fill.
        Behavior.Image_EnergyProgress.DOFillAmount(1 - mM_Battleship.PlayerBattleshipProperty.EnergyProgress, 0.2f);
    }

    private void UpdateGoldAndOre()
    {
        // Counts over 1 second from the number now on screen to the model's count; because the
        // start value is parsed from the text, an update during a running tween starts from the
        // partly counted value.
        DOTween.To(v =>
       {
           Behavior.Text_GoldCount.text = $"{(int)v}";
       }, int.Parse(Behavior.Text_GoldCount.text), mM_Global.GetItemCount((int)ExcelTable.TE_item.金币), 1f);
        DOTween.To(v =>
       {
           Behavior.Text_Gold2Count.text = $"{(int)v}";
       }, int.Parse(Behavior.Text_Gold2Count.text), mM_Global.GetItemCount((int)ExcelTable.TE_item.矿石), 1f);
    }

    private async void ShowBattleshipTip(string msg, int type)
    {
        // Each tip loads its own instance, so several tips can sit in the layout at once; each is
        // unloaded only after its Show promise resolves.
        var assetObj = await FrameWork.LoadMgr.LoadGameObject("prefabs/WindowItems/WinTop_Tip").GetAwaiter();
        var tip = assetObj.GetComponent<WinTop_Tip>();
        tip.transform.SetParent(Behavior.Transform_TipLayout);
        await tip.Show(msg, type).GetAwaiter();
        FrameWork.LoadMgr.UnloadGameObject(assetObj);
    }

    private void OnClickHeadIconHandler()
    {
        // Opens the settings window when the head icon is clicked.
        FrameWork.UIMgr.Open((int)EnumWindowKey.eWinSetting);
    }
}
