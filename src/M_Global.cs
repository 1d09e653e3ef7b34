/*
 * Keeps the item id to count dictionary and the audio mute flags. Adding or reducing an item
 * changes its count and notifies listeners: gold and ore changes raise a UI refresh event, and
 * every change raises an item change event for its id.
 */
using static MVC;
using System.Collections.Generic;
using static RENRINO.Unity.FrameWork.FrameWork;

[Register]
public class M_Global : Model
{
    public Dictionary<int, int> ItemDic { get; set; } = new Dictionary<int, int>();

    public bool IsBGMMute { get; set; }
    public bool IsEffectMute { get; set; }

    public int GetItemCount(int id)
    {
        // Ids not in the dictionary count as 0.
        if (!ItemDic.ContainsKey(id))
        {
            return 0;
        }

        return ItemDic[id];
    }

    public bool AddItem(Logic.Define.Item item)
    {
        return AddItem(item.Id, item.Count);
    }

    public bool AddItem(int id, int count)
    {
        // TryAdd stores the count for a new id and otherwise adds to the existing one; this
        // overload always returns true.
        if (!ItemDic.TryAdd(id, count))
        {
            ItemDic[id] += count;
        }

        if (id == (int)ExcelTable.TE_item.金币 || id == (int)ExcelTable.TE_item.矿石)
        {
            EventMgr.Emit(EnumUIEvent.eUpdateGoldAndOre);
        }

        GameFrameWork.ItemChangeEventMgr.Emit(id);

        return true;
    }

    public bool ReduceItem(Logic.Define.Item item)
    {
        return ReduceItem(item.Id, item.Count);
    }

    public bool ReduceItem(int id, int count)
    {
        bool success = false;
        if (!ItemDic.ContainsKey(id))
        {
            return success;
        }

        // Reduction succeeds only if the result stays non-negative: 100 minus 150 fails and leaves
        // 100 as it is, while 100 minus 100 succeeds and leaves 0. Ids not in the dictionary
        // always fail.
        success = ItemDic[id] - count >= 0;
        if (success)
        {

            ItemDic[id] -= count;
            if (id == (int)ExcelTable.TE_item.金币 || id == (int)ExcelTable.TE_item.矿石)
            {
                EventMgr.Emit(EnumUIEvent.eUpdateGoldAndOre);
            }

            GameFrameWork.ItemChangeEventMgr.Emit(id);
        }
        return success;
    }
}
