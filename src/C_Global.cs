/*
 * Loads the player's item counts and audio mute flags from local storage into M_Global at init,
 * applies the mute flags to the audio manager, and writes them back after each change. Item
 * changes go through M_Global first, and the dictionary is saved only when that call reports
 * success.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using static MVC;
using Logic.Define;
using static RENRINO.Unity.FrameWork.FrameWork;

[Register]
public class C_Global : Control
{
    private const string ITEM = "LOCAL_STORAGE_ITEMS";
    private const string BGM_MUTE = "BGM_MUTE";
    private const string EFFECT_MUTE = "EFFECT_MUTE";

    private M_Global M_Global => MVC.GetModel<M_Global>();

    protected override RENRINO.Core.Promise.Promise OnInit()
    {
        LoadItemDic();
        LoadAudioInfo();

        return base.OnInit();
    }

    private void LoadItemDic()
    {
        Dictionary<int, int> itemDic = LocalStorageMgr.Load<Dictionary<int, int>>(ITEM, null);
        if (itemDic is null)
        {
            // First run grants 100000 of each of the two starting items; other ids start absent,
            // which M_Global reads as 0.
            itemDic = new Dictionary<int, int>()
            {
                { (int)ExcelTable.TE_item.金币, 100000 },
                { (int)ExcelTable.TE_item.矿石, 100000 }
            };
        }
        this.M_Global.ItemDic = itemDic;
    }

    private void LoadAudioInfo()
    {
        // Missing flags default to false, so sound starts unmuted.
        this.M_Global.IsBGMMute = LocalStorageMgr.Load<bool>(BGM_MUTE, false);
        this.M_Global.IsEffectMute = LocalStorageMgr.Load<bool>(EFFECT_MUTE, false);
        AudioMgr.SetBackgroundIsMute(this.M_Global.IsBGMMute);
        AudioMgr.SetEffectIsMute(this.M_Global.IsEffectMute);
    }

    public bool AddItem(Item item)
    {
        bool success = this.M_Global.AddItem(item);
        if (success)
        {
            SaveItemDic();
        }

        return success;
    }

    public void AddItem(Item[] items)
    {
        // Applies each item in order and discards the individual results.
        foreach (var item in items)
        {
            AddItem(item);
        }
    }

    public bool ReduceItem(Item item)
    {
        bool success = this.M_Global.ReduceItem(item);
        if (success)
        {
            SaveItemDic();
        }

        return success;
    }

    private void SaveItemDic()
    {
        LocalStorageMgr.Save<Dictionary<int, int>>(ITEM, this.M_Global.ItemDic);
    }

    public void SetIsBGMMute(bool isMute)
    {
        // Model, audio manager and storage are updated in that order so all three hold the new
        // flag.
        this.M_Global.IsBGMMute = isMute;
        AudioMgr.SetBackgroundIsMute(this.M_Global.IsBGMMute);
        LocalStorageMgr.Save<bool>(BGM_MUTE, this.M_Global.IsBGMMute);
    }

    public void SetIsEffectMute(bool isMute)
    {
        this.M_Global.IsEffectMute = isMute;
        AudioMgr.SetEffectIsMute(this.M_Global.IsEffectMute);
        LocalStorageMgr.Save<bool>(EFFECT_MUTE, this.M_Global.IsEffectMute);
    }
}
