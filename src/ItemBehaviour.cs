/*
 * Shows an item's icon and required count, and colours the count green when the player holds at
 * least that many, red otherwise. It listens for change events on the current item id, so the
 * colour follows changes in holdings. SetItem moves the subscription to a new id, and OnEnable and
 * OnDisable add and remove it with the component's lifetime.
 */
using System;
using RENRINO.Core.Promise;
using RENRINO.Unity.FrameWork;
using Logic.Define;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

public class ItemBehaviour : MonoBehaviour
{
    [SerializeField]
    private Image icon;
    [SerializeField]
    private Text count;
    
    Item Item { get; set; }

    public void OnEnable()
    {
        if (Item.Id > 0)
        {
            GameFrameWork.ItemChangeEventMgr.On(Item.Id, OnChangeItemCount);
        }
    }

    public void OnDisable()
    {
        if (Item.Id > 0)
        {
            GameFrameWork.ItemChangeEventMgr.Off(Item.Id, OnChangeItemCount);
        }
    }

    public void SetItem(int id, int count)
    {
        SetItem(Item.Get(id, count));
    }
    
    public void SetItem(Item item)
    {
        // Inactive objects and ids of zero or below are ignored, which leaves the old item and its
        // subscription in place.
        if (!gameObject.activeSelf)
        {
            return;
        }
        if (item.Id <= 0)
        {
            return;
        }
        if (Item.Id > 0)
        {
            GameFrameWork.ItemChangeEventMgr.Off(Item.Id, OnChangeItemCount);
        }

        GameFrameWork.ItemChangeEventMgr.On(item.Id, OnChangeItemCount);
        
        this.Item = item;
        UpdateItemInfo();
    }

    void OnChangeItemCount()
    {
        UpdateCountColor();
    }
    
    async Promise UpdateItemInfo()
    {
        count.text = Item.Count.ToString();
        UpdateIcon();
        UpdateCountColor();
    }

    async Promise UpdateIcon()
    {
        var item = Item;
        var itemData = ExcelTable.TD_item.Data(item.Id);

        // With no icon image, the table row is still read but no sprite is loaded.
        if (null == icon)
        {
            return;
        }
        
        var spriteAsset = await FrameWork.LoadMgr.Load<Sprite>(itemData.icon);
        icon.sprite = spriteAsset;
    }

    void UpdateCountColor()
    {
        var haveCount = MVC.GetModel<M_Global>().GetItemCount(Item.Id);
        // For example, holding 3 of an item that needs 5 gives red; holding 5 or more gives green.
        count.color = haveCount >= Item.Count ? GlobalConst.ColorOfGreen : GlobalConst.ColorOfRed;
    }
}
