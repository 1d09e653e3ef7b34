/*
 * Build-mode input surface for the player ship. Awake loads two preview grids and a delete tool
 * asynchronously. While enabled, it listens to the ship's drag delegates, which carry a building
 * id, to preview a building under the pointer, snap a copy to the grid cell and place it on
 * release. Its own pointer drags pan the camera instead, and clicks pick a cell for the delete
 * tool. Screen points are converted to local rect coordinates, then to MapGridPos, and back to
 * world positions of cell centres.
 */
using RENRINO.SteeringBehaviour.Mono;
using RENRINO.Unity.FrameWork;
using Game;
using Game.Camera;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Battleship
{
    [DefaultExecutionOrder(1)]
    public class PlayerBattleshipViewOfBuild : MonoBehaviour
        , IBeginDragHandler
        , IDragHandler
        , IEndDragHandler
        , IPointerClickHandler
    {
        const string BATTLESHIP_DRAG_DROP_GRID_PREFAB_URL = "GridOfDragDrop";
        const string BATTLESHIP_GRID_TOOL_PREFAB_URL = "GridOfTool";

        public GameObject dragDropGridContainer;//拖拽container
        public GameObject toolContainer;//删除工具container

        public PlayerBattleshipViewOfMapLine buildLine;

        /// <summary>
        /// Set only during this view's own camera drag, so the click that ends a pan does not open
        /// the delete tool.
        /// </summary>
        bool isDrag { get; set; } = false;
        public IBattleshipBuild Battleship { get; set; }
        RectTransform RectTransform => this.transform as RectTransform;

        BattleshipGridViewOfDragDrop DragGrid { get; set; }

        BattleshipGridViewOfDragDrop DropGrid { get; set; }

        BattleshipGridViewOfTool GridTool { get; set; }

        CameraDrag CameraDrag { get; set; }

        /// <summary>
        /// Cells valid for the dragged building, computed when the palette drag begins, checked
        /// when it ends, then reset to null.
        /// </summary>
        IEnumerable<BattleshipGrid> CanBuildGrids { get; set; }
        

        void Awake()
		{
            this.InitDragDropBattleshipGrid();
            this.InitGridTool();
        }
        #region Drag Drop Grid
        /// <summary>
        /// Battleship must already be assigned when this component is enabled; PlayerBattleshipView
        /// sets it in Awake and through its setter.
        /// </summary>
        void OnEnable()
        {
            this.Battleship.OnBeginDrag += this.HandlerBeginDrag;
            this.Battleship.OnDrag += this.HandlerDrag;
            this.Battleship.OnEndDrag += this.HandlerEndDrag;
        }

        void OnDisable()
        {
            this.Battleship.OnBeginDrag -= this.HandlerBeginDrag;
            this.Battleship.OnDrag -= this.HandlerDrag;
            this.Battleship.OnEndDrag -= this.HandlerEndDrag;
            
            this.buildLine.FadeOut();
        }

        async void InitDragDropBattleshipGrid()
        {
            // Two instances are requested: index 0 follows the pointer, and index 1 snaps to the
            // cell at half alpha as the drop preview.
            GameObject[] result = await FrameWork.LoadMgr.LoadGameObject(BATTLESHIP_DRAG_DROP_GRID_PREFAB_URL, 2);

            this.DragGrid = result[0].GetComponent<BattleshipGridViewOfDragDrop>();
            this.DropGrid = result[1].GetComponent<BattleshipGridViewOfDragDrop>();

            this.DropGrid.transform.SetParent(dragDropGridContainer.transform);
            this.DropGrid.transform.localScale = Vector3.one;
            this.DropGrid.gameObject.SetActive(false);
            this.DropGrid.canvasGroup.alpha = 0.5f;

            this.DragGrid.transform.SetParent(dragDropGridContainer.transform);
            this.DragGrid.transform.localScale = Vector3.one;
            this.DragGrid.gameObject.SetActive(false);
        }

        async void InitGridTool()
		{
            GameObject result = await FrameWork.LoadMgr.LoadGameObject(BATTLESHIP_GRID_TOOL_PREFAB_URL);

            this.GridTool = result.GetComponent<BattleshipGridViewOfTool>();
            this.GridTool.transform.SetParent(this.toolContainer.transform);
            this.GridTool.gameObject.SetActive(false);
            // The tool's delete button routes to OnClickDeleteGrid, which acts on the cell stored
            // in HandlerToolGridPos.
            this.GridTool.OnDeleteClick = this.OnClickDeleteGrid;
        }

        public void SetCamera(Camera camera)
		{
            this.CameraDrag = camera.GetComponent<CameraDrag>();
        }

        public void EnterBuildModel()
        {
            this.enabled = true;
            // Drag limits and the map line are re-centred on the ship's current position and
            // rotation each time build mode opens.
            this.CameraDrag.ResetLimitDragSize(this.transform.position, this.transform.rotation);

            this.buildLine.ResetMapPos(this.transform.position, this.transform.rotation);
            this.buildLine.FadeIn();
        }

        public void ExitBuildModel()
        {
            this.buildLine.FadeOut();
            this.enabled = false;
        }

        void HandlerBeginDrag(int buildId, PointerEventData eventData)
        {
            CanBuildGrids = this.Battleship.FindCanBuildGridsByBuildId(buildId);
            this.Battleship.ShowCanBuildTip(CanBuildGrids);

            DragGrid.ShowBuild(buildId);
            DropGrid.ShowBuild(buildId);

            // The drag grid sits exactly under the pointer, while the drop grid shows the snapped
            // cell where the building would land.
            this.DragGrid.transform.position = this.ChangePointToTransformPosition(eventData);
            this.DragGrid.transform.rotation = this.transform.rotation;
            this.DropGrid.transform.position = this.ChangePointToMapGridPosition(eventData);
            this.DropGrid.transform.rotation = this.transform.rotation;
        }

        void HandlerDrag(int buildId, PointerEventData eventData)
        {
            this.DragGrid.transform.position = this.ChangePointToTransformPosition(eventData);

            this.DropGrid.transform.position = this.ChangePointToMapGridPosition(eventData);
        }

        void HandlerEndDrag(int buildId, PointerEventData eventData)
        {
            var mapGridPos = this.ChangePointToMapGridPos(eventData);
            // Validity is taken before CanBuildGrids is cleared, because the check reads that set.
            var canAdd = this.CanBuildGridPos(mapGridPos, CanBuildGrids);

            this.DragGrid.HideBuild(buildId);
            this.DropGrid.HideBuild(buildId);

            this.Battleship.HideCanBuildTip(CanBuildGrids);
            CanBuildGrids = null;

            Debug.Log($"拖动放置坐标:({mapGridPos.x}, {mapGridPos.y})");

            // Placement also needs a free count of this part in the model; AddBattleshipGrid still
            // runs its own energy check.
            if (canAdd && MVC.GetModel<M_Battleship>().FindBattleshipPart(buildId).FreeCount > 0)
            {
                this.Battleship.AddBattleshipGrid(buildId, mapGridPos);
            }
        }

        /// <summary>
        /// Finds the world point on the plane of this rect under the pointer, using the drag
        /// camera.
        /// </summary>
        Vector2 ChangePointToTransformPosition(PointerEventData eventData)
        {
            RectTransformUtility.ScreenPointToWorldPointInRectangle(this.RectTransform, eventData.position, this.CameraDrag.Camera, out var transformPosition);
            return transformPosition;
        }

        Vector2 ChangePointToMapGridPosition(PointerEventData eventData)
        {
            var mapGridPos = this.ChangePointToMapGridPos(eventData);
            // Cell index times grid size gives the cell centre in local units, rotated by the
            // view's rotation and offset from its position into world space.
            return transform.position + transform.rotation * new Vector2(mapGridPos.x * GameDefine.GridSize.x, mapGridPos.y * GameDefine.GridSize.y);
        }

        MapGridPos ChangePointToMapGridPos(PointerEventData eventData)
        {
            RectTransformUtility.ScreenPointToLocalPointInRectangle(this.RectTransform, eventData.position, this.CameraDrag.Camera, out var localPoint);

            // Cells are centred on multiples of GridSize: with size 100 and half 50, local x 120
            // gives 0.7, ceiling 1, and x 40 gives -0.1, ceiling 0, so each cell covers (k-0.5,
            // k+0.5] sizes.
            var scaled = (localPoint - GameDefine.HalfGridSize) / GameDefine.GridSize;
            return new MapGridPos((int)Math.Ceiling(scaled.x), (int)Math.Ceiling(scaled.y));
        }

        bool CanBuildGridPos(MapGridPos mapGridPos, IEnumerable<BattleshipGrid> canBuildGrids)
        {
            // Linear scan comparing each grid's Pos with the target cell.
            foreach (var grid in canBuildGrids)
            {
                if (grid.Pos == mapGridPos)
                {
                    return true;
                }
            }

            return false;
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            this.isDrag = true;
        }

        public void OnDrag(PointerEventData eventData)
        {
            // Pointer drags on this surface pan the camera by the frame's screen delta.
            this.CameraDrag.DoDrag(eventData.delta);
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            this.isDrag = false;
        }
        #endregion

        #region Tool Grid

        /// <summary>
        /// Infinite marks that no cell is selected for the delete tool.
        /// </summary>
        MapGridPos HandlerToolGridPos { get; set; } = MapGridPos.Infinite;

        public void OnPointerClick(PointerEventData eventData)
        {
            if (this.isDrag)
            {
                return;
            }
            MapGridPos handlerToolGridPos = this.ChangePointToMapGridPos(eventData);
            // Clicking the already selected cell, or a cell that cannot be removed, hides the tool
            // and clears the selection, so a click toggles the tool.
            if (handlerToolGridPos != this.HandlerToolGridPos && 
                this.Battleship.CanRemoveBattleshipGrid(handlerToolGridPos))
            {
                this.HandlerToolGridPos = handlerToolGridPos;

                this.GridTool.ShowTool();
                this.GridTool.transform.localScale = Vector3.one;
                this.GridTool.transform.position = this.ChangePointToMapGridPosition(eventData);
                this.GridTool.transform.rotation = this.transform.rotation;
            }
            else
            {
                this.HandlerToolGridPos = MapGridPos.Infinite;
                this.GridTool.HideTool();
            }
        }

        void OnClickDeleteGrid()
        {
            this.GridTool.HideTool();
            // The tool is hidden first, so a delete with no selection still closes it.
            if (this.HandlerToolGridPos == MapGridPos.Infinite)
            {
                return;
            }

            this.Battleship.RemoveBattleshipGrid(this.HandlerToolGridPos);
            this.HandlerToolGridPos = MapGridPos.Infinite;
        }
        #endregion
    }
}
