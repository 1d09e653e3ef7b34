/*
 * Drives one row of a build list for a battleship part: UpdatePart fills the name, count, energy
 * and icon, and shows either the add-cost section or the other section, depending on whether the
 * part is waiting to be added. Drag and button input from the row's behaviour component is
 * re-raised through public actions carrying the current part id, so the owner can handle it per
 * part.
 */
using UnityEngine;
using RENRINO.Unity.FrameWork;
using RENRINO.Unity.AutoGenerate;
using System;
using RENRINO.Unity.Project.UI;
using RENRINO.Unity.Project.Procedure;
using RENRINO.Unity.Project.Load;
using UnityEngine.UI;
using DG.Tweening;
using Unity.VisualScripting;
using RENRINO.Core.Promise;
using UnityEngine.EventSystems;
using Logic.Define;

public class WinBuild_Part : MonoBehaviour
{
    private WinBuild_PartBehaviour mBehaviour = null;
    /// <summary>
    /// Resolved on first use and cached; OnEnable may be the first caller.
    /// </summary>
    private WinBuild_PartBehaviour Behaviour => mBehaviour ??= GetComponent<WinBuild_PartBehaviour>();

    /// <summary>
    /// The owner must assign this and the three drag actions before input arrives, because the
    /// handlers call Invoke without a null check.
    /// </summary>
    public Action<int> OnAddClickEvent { get; set; }

    public Action<int, PointerEventData> OnBeginDragEvent { get; set; }

    public Action<int, PointerEventData> OnDragEvent { get; set; }

    public Action<int, PointerEventData> OnEndDragEvent { get; set; }

    /// <summary>
    /// Set by UpdatePart; it is used by every forwarded event and by the help window, and the async
    /// icon load compares against it.
    /// </summary>
    private int BattleshipPartId { get; set; }

    /// <summary>
    /// Paired with OnDisable so that a row which is re-enabled does not forward each input twice.
    /// </summary>
    private void OnEnable()
    {
        Behaviour.Drag_DrapNode.OnBeginDragEvent += OnBeginDragHandler;
        Behaviour.Drag_DrapNode.OnDragEvent += OnDragHandler;
        Behaviour.Drag_DrapNode.OnEndDragEvent += OnEndDragHandler;
        Behaviour.Button_Help.onClick.AddListener(OnClickHelpHandler);
        Behaviour.Button_Add.onClick.AddListener(OnClickAddHandler);
    }

    private void OnDisable()
    {
        Behaviour.Drag_DrapNode.OnBeginDragEvent -= OnBeginDragHandler;
        Behaviour.Drag_DrapNode.OnDragEvent -= OnDragHandler;
        Behaviour.Drag_DrapNode.OnEndDragEvent -= OnEndDragHandler;
        Behaviour.Button_Help.onClick.RemoveListener(OnClickHelpHandler);
        Behaviour.Button_Add.onClick.RemoveListener(OnClickAddHandler);
    }

    public void UpdatePart(BattleshipPart part)
    {
        // Stored before the icon load starts, so a load still in flight from an earlier part sees
        // a different id and drops its sprite.
        BattleshipPartId = part.Building.id;
        UpdateBaseContainer(part);
        UpdateWaitAddContainer(part);
        // Exactly one of the two containers is shown, and that one sets the count color: red when
        // the part is waiting to be added, green otherwise.
        UpdateDontAddContainer(part);
    }

    /// <summary>
    /// Async void: the text updates at once, and the icon appears only after the sprite load
    /// completes. A load that lands after the row moved on to another part is dropped.
    /// </summary>
    private async void UpdateBaseContainer(BattleshipPart part)
    {
        Behaviour.Text_Name.text = part.Building.name;
        Behaviour.Text_Count.text = part.CountStr;
        Behaviour.Text_EnergyCount.text = part.Building.power.ToString();
        // For example, a power of 0 or more colors the text and icon green, and a negative power
        // colors them red.
        Behaviour.Text_EnergyCount.color = Behaviour.Image_EnergyIcon.color = part.Building.power >= 0 ? GlobalConst.ColorOfGreen : GlobalConst.ColorOfRed;
        var image = Behaviour.Image_Icon;
        var sprite = await FrameWork.LoadMgr.Load<Sprite>(part.Building.icon);
        if (BattleshipPartId == part.Building.id) image.sprite = sprite;
    }

    private void UpdateWaitAddContainer(BattleshipPart part)
    {
        Behaviour.Transform_WaitAddContainer.gameObject.SetActive(part.IsWaitAdd);
        if (!part.IsWaitAdd)
        {
            return;
        }
        Behaviour.Text_Count.color = GlobalConst.ColorOfRed;
        // Shows the part's build cost next to the item picked by the TE_item value.
        Behaviour.ItemBehaviour_Item.SetItem((int)ExcelTable.TE_item.金币, part.Building.cost);
    }

    private void UpdateDontAddContainer(BattleshipPart part)
    {
        Behaviour.Transform_DontAddContainer.gameObject.SetActive(!part.IsWaitAdd);
        if (part.IsWaitAdd)
        {
            return;
        }
        Behaviour.Text_Count.color = GlobalConst.ColorOfGreen;
    }

    private void OnClickHelpHandler()
    {
        // Opens the detail window, passing the part id as its argument.
        FrameWork.UIMgr.Open((int)EnumWindowKey.eWinBuildPartDetail, BattleshipPartId);
    }

    private void OnClickAddHandler()
    {
        OnAddClickEvent.Invoke(BattleshipPartId);
    }

    private void OnBeginDragHandler(PointerEventData eventData)
    {
        OnBeginDragEvent.Invoke(BattleshipPartId, eventData);
    }

    private void OnDragHandler(PointerEventData eventData)
    {
        OnDragEvent.Invoke(BattleshipPartId, eventData);
    }

    private void OnEndDragHandler(PointerEventData eventData)
    {
        OnEndDragEvent.Invoke(BattleshipPartId, eventData);
    }
}
