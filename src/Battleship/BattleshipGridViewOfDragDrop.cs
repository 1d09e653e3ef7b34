/*
 * Shows one preview of a terrain or building being dragged, loaded as a child of this object at
 * its origin. ShowBuild activates the object and sends the terrain id to the terrain path and any
 * other id to the building path. HideBuild unloads the matching view and deactivates the object.
 * LastShowBuildId holds the building last requested, so repeating that id does nothing and a load
 * that lands after the id changed is unloaded.
 */
using System;
using RENRINO.Unity.FrameWork;
using DG.Tweening;
using UnityEngine;
using Battleship.Construction;
using Battleship.Terrain;
using Sirenix.OdinInspector;

namespace Battleship
{
    /// <summary>
    /// 战舰格子视图
    /// </summary>
    public class BattleshipGridViewOfDragDrop : MonoBehaviour
    {
        /// <summary>
        /// 地皮视图
        /// </summary>
        private BattleshipTerrainView mTerrainView;

        /// <summary>
        /// 建筑视图
        /// </summary>
        private BattleshipConstructionView mConstructionView;

        public CanvasGroup canvasGroup;

        /// <summary>
        /// 0 means no building requested; it is set before the await so later calls already see the
        /// new id.
        /// </summary>
        private int LastShowBuildId;

        #region 显隐
        public void ShowBuild(int buildId)
        {
            gameObject.SetActive(true);
            if(Game.GameDefine.TerrainId == buildId)
            {
                ShowTerrain();
            }
            else
            {
                ShowConstruction(buildId);
            }
        }

        public void HideBuild(int buildId)
        {
            if (Game.GameDefine.TerrainId == buildId)
            {
                HideTerrain();
            }
            else
            {
                HideConstruction();
            }
            gameObject.SetActive(false);
        }

        private async void ShowTerrain()
        {
            if (null != mTerrainView)
            {
                return;
            }

            // The terrain preview comes from the building table row for TerrainId, not from a cell
            // model.
            var tdBuilding = ExcelTable.TD_building.Data(Game.GameDefine.TerrainId);
            var go = await FrameWork.LoadMgr.LoadGameObject(tdBuilding.prefab);
            // A second ShowTerrain made during the await may have attached its copy first; this
            // copy then goes back.
            if (null != mTerrainView)
            {
                FrameWork.LoadMgr.UnloadGameObject(true, go);
                return;
            }

            go.transform.SetParent(transform, false);
            go.transform.localPosition = Vector3.zero;
            go.transform.localRotation = Quaternion.identity;
            mTerrainView = go.GetComponent<BattleshipTerrainView>();
            // The preview always uses mask eNone, whatever cell it is dragged over.
            mTerrainView.UpdateMask(EnumBattleshipGridTerrainMask.eNone);
        }

        private void HideTerrain()
        {
            if (null == mTerrainView)
            {
                return;
            }

            FrameWork.LoadMgr.UnloadGameObject(true, mTerrainView.gameObject);
            mTerrainView = null;
        }

        private async void ShowConstruction(int buildingId)
        {
            // The same id as the current or pending request returns early, even while that load is
            // still in flight.
            if (LastShowBuildId == buildingId)
            {
                return;
            }

            if (null != mConstructionView)
            {
                FrameWork.LoadMgr.UnloadGameObject(true, mConstructionView.gameObject);
                mConstructionView = null;
            }
            LastShowBuildId = buildingId;

            var tdBuilding = ExcelTable.TD_building.Data(LastShowBuildId);
            var go = await FrameWork.LoadMgr.LoadGameObject(tdBuilding.prefab);

            // Example: ShowConstruction(3) and then ShowConstruction(4) before 3 lands leaves
            // LastShowBuildId at 4, so the copy for 3 is unloaded here; a HideConstruction that
            // reset it to 0 has the same effect.
            if (LastShowBuildId != buildingId)
            {
                FrameWork.LoadMgr.UnloadGameObject(true, go);
                return;
            }

            go.transform.SetParent(transform, false);
            go.transform.localPosition = Vector3.zero;
            go.transform.localRotation = Quaternion.identity;
            mConstructionView = go.GetComponent<BattleshipConstructionView>();
            mConstructionView.Refresh();
        }

        private void HideConstruction()
        {
            if (null == mConstructionView)
            {
                // A load still pending is dropped when it lands.
                LastShowBuildId = 0;
                return;
            }

            FrameWork.LoadMgr.UnloadGameObject(true, mConstructionView.gameObject);
            mConstructionView = null;
            // Resetting to 0 lets the same building id be shown again after hiding.
            LastShowBuildId = 0;
        }
        #endregion
    }
}
