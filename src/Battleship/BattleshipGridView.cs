/*
 * Draws one ship grid cell. It places itself at the grid's local position, loads terrain and
 * building prefabs into container nodes given by SetContainer, and toggles tip images that follow
 * the cell model. SetContainer and MapGrid must be assigned before OnSet. OnSet places the cell,
 * starts both refreshes and shows the tip container only outside battle mode. Both refresh methods
 * are async void. After each load they check whether the grid was cleared or the cell changed, and
 * if so the loaded copy is unloaded. OnCancelSet unloads both views, and the effect methods
 * forward to the building view when one is present.
 */
using System;
using RENRINO.Unity.FrameWork;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Battleship.Construction;
using Battleship.Terrain;

namespace Battleship
{
    /// <summary>
    /// 战舰格子视图
    /// </summary>
    public class BattleshipGridView : MonoBehaviour, IMapGridView, IMapGridCustom
    {
        /// <summary>
        /// 地皮视图
        /// </summary>
        private BattleshipTerrainView mTerrainView;

        /// <summary>
        /// 建筑视图
        /// </summary>
        private BattleshipConstructionView mConstructionView;

        /// <summary>
        /// The four tip images start hidden in Awake and are switched one by one by the
        /// Set...TipActive methods, while this group's alpha fades them all together between build
        /// and battle mode.
        /// </summary>
        public CanvasGroup CanvasGroup_BuildTipContainer;
        public Image Image_CanBuildContructionTip;
        public Image Image_CanBuildTerrainTip;
        public Image Image_BanBuildTip;
        public Image Image_DefenseTip;

        /// <summary>
        /// Hidden in Awake.
        /// </summary>
        public Text Text_DebugPos;

        #region IMapGridView
        public IMapGrid MapGrid { get; set; }
        /// <summary>
        /// Null when MapGrid is unset or is not a BattleshipGrid; the refresh and tip methods
        /// dereference it, so MapGrid must hold a BattleshipGrid before they run.
        /// </summary>
        public BattleshipGrid BattleshipGrid { get { return MapGrid as BattleshipGrid; } }
        #endregion

        #region container
        public GameObject Node_Terrain { get; private set; }
        public GameObject Node_Construction { get; private set; }

        /// <summary>
        /// Terrain and building views are parented under these shared nodes rather than under this
        /// cell, which is why their local position is copied from MapGrid.LocalPosition.
        /// </summary>
        public void SetContainer(GameObject terrainContainer, GameObject constructionContainer)
        {
            Node_Terrain = terrainContainer;
            Node_Construction = constructionContainer;
        }
        #endregion

        #region Behaviour
        /// <summary>
        /// Every tip starts hidden so that only the refresh and tip methods decide what is visible.
        /// </summary>
        private void Awake()
        {
            Image_CanBuildContructionTip.gameObject.SetActive(false);
            Image_CanBuildTerrainTip.gameObject.SetActive(false);
            Image_BanBuildTip.gameObject.SetActive(false);
            Image_DefenseTip.gameObject.SetActive(false);

            Text_DebugPos.gameObject.SetActive(false);
        }
        #endregion

        #region 布阵
        public void OnSet()
        {
            // 设置位置
            transform.localPosition = MapGrid.LocalPosition;
            transform.localRotation = Quaternion.identity; // 位置由父节点控制，不需要自行旋转

            // Both refreshes start their loads here without waiting; each finishes and attaches
            // its view later on its own.
            RefreshTerrain();
            RefreshConstruction();
            // Alpha 0 in battle mode hides all tips at once; PlayEnterBuildEffect and
            // PlayEnterBattleTipEffect fade it afterwards.
            CanvasGroup_BuildTipContainer.alpha = BattleshipGrid.Model.IsBattleModel ? 0 : 1;
        }

        /// <summary>
        /// Clears both fields after unloading so that a later OnSet or refresh loads fresh copies
        /// instead of reusing destroyed objects.
        /// </summary>
        public void OnCancelSet()
        {
            if (null != mTerrainView)
            {
                FrameWork.LoadMgr.UnloadGameObject(true, mTerrainView.gameObject);
                mTerrainView = null;
            }

            if (null != mConstructionView)
            {
                FrameWork.LoadMgr.UnloadGameObject(true, mConstructionView.gameObject);
                mConstructionView = null;
            }
        }

        /// <summary>
        /// Only ground cells get a terrain view; for any other type an existing view is unloaded.
        /// The mask update at the end runs on every call, so a changed mask on a cell that stays
        /// ground needs only this call.
        /// </summary>
        public async void RefreshTerrain()
        {
            if (BattleshipGrid.Model.TerrainType == EnumBattleshipGridTerrainType.eGround)
            {
                if (null == mTerrainView)
                {
                    // Async void: a second call made during this await also sees a null view and
                    // loads a second copy; the copy that lands second, after OnCancelSet or on a
                    // cell that is no longer ground goes back.
                    var go = await FrameWork.LoadMgr.LoadGameObject(BattleshipGrid.Model.TerrainPrefabUrl);
                    if (null == MapGrid || null != mTerrainView || BattleshipGrid.Model.TerrainType != EnumBattleshipGridTerrainType.eGround)
                    {
                        FrameWork.LoadMgr.UnloadGameObject(true, go);
                        return;
                    }
                    // Passing false keeps the prefab's local values, which the next lines then
                    // overwrite with unit scale, the cell's position and no rotation.
                    go.transform.SetParent(Node_Terrain.transform, false);
                    go.transform.localScale = Vector3.one;
                    go.transform.localPosition = MapGrid.LocalPosition;
                    go.transform.localRotation = Quaternion.identity;
                    mTerrainView = go.GetComponent<BattleshipTerrainView>();
                }
            }
            else
            {
                if (null != mTerrainView)
                {
                    FrameWork.LoadMgr.UnloadGameObject(true, mTerrainView.gameObject);
                    mTerrainView = null;
                }
            }

            // Skipped while the view is still loading; the call whose load attaches the view
            // reaches this step afterwards and applies the mask it reads then.
            if (null != mTerrainView)
            {
                mTerrainView.UpdateMask(BattleshipGrid.Model.TerrainMask);
            }
        }

        /// <summary>
        /// Keeps the existing building view when its BuildingId matches the model and only
        /// refreshes it. Otherwise it unloads the view, then either updates the ban tip for an
        /// empty cell or loads the model's prefab. Example: the id changes from 5 to 7, so the view
        /// for 5 is unloaded and the prefab for 7 is loaded and tagged with BuildingId 7.
        /// </summary>
        public async void RefreshConstruction()
        {
            if (null != mConstructionView)
            {
                if (mConstructionView.BuildingId != BattleshipGrid.Model.ConstructionID)
                {
                    FrameWork.LoadMgr.UnloadGameObject(true, mConstructionView.gameObject);
                    mConstructionView = null;
                }
                else
                {
                    SetDefenseBuildTipActive(BattleshipGrid.Model.BuildingType == ExcelTable.TE_buildingType.eDefense);

                    mConstructionView.Refresh();
                    return;
                }
            }

            if (EnumBattleshipGridConstructionType.eNone == BattleshipGrid.Model.ConstructionType)
            {
                // The ban tip is updated only on this empty-cell path.
                SetBanBuildTipActive(BattleshipGrid.Model.IsBanBuild);
                SetDefenseBuildTipActive(false);
                mConstructionView = null;
                return;
            }

            // Captured before the await so the check after the load can tell whether the model
            // switched buildings meanwhile.
            var buildingId = BattleshipGrid.Model.ConstructionID;
            var go = await FrameWork.LoadMgr.LoadGameObject(BattleshipGrid.Model.ConstructionPrefabUrl);
            // A refresh or OnCancelSet made during this await has changed or already loaded the
            // building: this copy goes back.
            if (null == MapGrid || null != mConstructionView || buildingId != BattleshipGrid.Model.ConstructionID)
            {
                FrameWork.LoadMgr.UnloadGameObject(true, go);
                return;
            }
            go.transform.SetParent(Node_Construction.transform, false);
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = MapGrid.LocalPosition;
            go.transform.localRotation = Quaternion.identity;
            SetDefenseBuildTipActive(BattleshipGrid.Model.BuildingType == ExcelTable.TE_buildingType.eDefense);
            mConstructionView = go.GetComponent<BattleshipConstructionView>();
            // Tagging the view lets the next RefreshConstruction tell whether it still matches the
            // model.
            mConstructionView.BuildingId = BattleshipGrid.Model.ConstructionID;
            mConstructionView.Refresh();
        }

        public void RefreshDefense()
        {
            // Unlike RefreshConstruction, this also hides the tip when the cell has no building
            // (id 0) or its building is destroyed.
            SetDefenseBuildTipActive(BattleshipGrid.Model.ConstructionID != 0 && BattleshipGrid.Model.BuildingType == ExcelTable.TE_buildingType.eDefense && !BattleshipGrid.Model.IsDestroyConstruction);
        }

        public void SetCanBuildTerrainTipActive(bool isActive)
        {
            Image_CanBuildTerrainTip.gameObject.SetActive(isActive);
        }

        public void SetCanBuildConstructionTipActive(bool isActive)
        {
            Image_CanBuildContructionTip.gameObject.SetActive(isActive);
        }

        private void SetBanBuildTipActive(bool isActive)
        {
            // Even when isActive is false, a grid whose IsUseful is false still shows the ban tip.
            Image_BanBuildTip.gameObject.SetActive(isActive || !BattleshipGrid.IsUseful);
        }

        private void SetDefenseBuildTipActive(bool isActive)
        {
            Image_DefenseTip.gameObject.SetActive(isActive);
        }

        public void PlayEnterBuildEffect() // 进入布阵特效
        {
            // Fades the tips in over SwitchModelTime, the reverse of PlayEnterBattleTipEffect; the
            // building's build effect switches at once.
            CanvasGroup_BuildTipContainer.DOFade(1, Game.GameDefine.SwitchModelTime);
            mConstructionView?.SetBuildEffectActive(true);
        }

        public void PlayEnterBattleTipEffect() // 进入战斗提示特效
        {
            CanvasGroup_BuildTipContainer.DOFade(0, Game.GameDefine.SwitchModelTime);
            mConstructionView?.SetBuildEffectActive(false);
        }

        /// <summary>
        /// These forwarding calls do nothing while the building view is missing or still loading.
        /// </summary>
        public void PlayEffectOfAimed(Quaternion rotation)
        {
            mConstructionView?.RotationWeapon(rotation);
        }

        public void PlayEffectOfReadyAttack()
        {
            mConstructionView?.PlayEffectOfReadyAttack();
        }

        public void StopEffectOfReadyAttack()
        {
            mConstructionView?.StopEffectOfReadyAttack();
        }

        public void PlayEffectOfAttack()
        {
            mConstructionView?.PlayEffectOfAttack();
        }

        public void PlayEffectOfDamage()
        {
            mConstructionView?.PlayEffectOfDamage();
        }

        public void PlayEffectOfDestroy()
        {
            // Hides the defense tip before the destroy effect; RefreshDefense keeps it hidden once
            // IsDestroyConstruction is set.
            SetDefenseBuildTipActive(false);
            mConstructionView?.PlayEffectOfDestroy();
        }
        #endregion
    }
}
