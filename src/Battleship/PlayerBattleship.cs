/*
 * Player-controlled battleship that edits its own grid layout in build mode and switches between
 * build and battle modes. The constructor binds two steering behaviours to the kinematic body,
 * loads the saved layout from local storage (or a built-in default), initialises the grids and
 * then announces them. Adding and removing a grid checks the ship's energy, calls the base grid
 * methods, saves the whole ground layout and emits refresh and change events. Mode switches move
 * the camera first, then run the base switch, then the view, then emit the mode event.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.EventSystems;
using System;
using RENRINO.Unity.FrameWork;
using Battleship;
using UnityEngine.UI;
using ExcelTable;
using Game;
using Sirenix.OdinInspector;

namespace Battleship
{
    public class PlayerBattleship
        : Battleship
        , IBattleshipBuild
        , IBattleshipBattle
	{
        #region Build

        /// <summary>
        /// Storage key shared by GetBattleshipGridDataDic and RecordBattleshipGrid; a layout saved
        /// under one key is not found under another.
        /// </summary>
        const string TEST_BATTLESHIP_GRID_KEY = "TEST_BATTLESHIP_GRID_KEY";
        static PlayerBattleship sInstance;

        /// <summary>
        /// Hides the base view with the build-view interface; the cast throws if the base view is
        /// an object that does not implement IBattleshipBuildView.
        /// </summary>
        new IBattleshipBuildView View
        {
            get { return (IBattleshipBuildView)base.View; }
        }

        /// <summary>
        /// Drag callbacks carrying a building id; PlayerBattleshipViewOfBuild subscribes to all
        /// three while it is enabled.
        /// </summary>
        public System.Action<int, PointerEventData> OnBeginDrag { get; set; }
        public System.Action<int, PointerEventData> OnDrag { get; set; }
        public System.Action<int, PointerEventData> OnEndDrag { get; set; }

        public Dictionary<int, int> BattleshipBuildingDic { get; }

        /// <summary>
        /// Steering behaviour whose Direction is written by Move; the constructor binds it to this
        /// ship's Kinematic.
        /// </summary>
        RENRINO.SteeringBehaviour.Behaviour.Custom KinematicCustomBehaviour { get; } = new RENRINO.SteeringBehaviour.Behaviour.Custom();

        RENRINO.SteeringBehaviour.Behaviour.Extend.LookFront KinematicLookFrontBehaviour { get; } = new RENRINO.SteeringBehaviour.Behaviour.Extend.LookFront();

        public PlayerBattleship()
        {
            // Both behaviours are bound before the grids are built, so they act on the same
            // kinematic body the grids belong to.
            this.KinematicCustomBehaviour.Character = this.Kinematic;
            this.KinematicLookFrontBehaviour.Character = this.Kinematic;
            // The grids are filled before the events are emitted, so listeners of the grid-init
            // and property-refresh events see the loaded layout.
            this.InitBattleshipGridData(this.GetBattleshipGridDataDic());
            FrameWork.EventMgr.Emit(EnumGameEvent.eInitPlayerBattleshipGrid);
            FrameWork.EventMgr.Emit(EnumGameEvent.eRefreshBattleshipProperty);
        }

        public void ResetPosition(Vector3 position)
        {
            // The kinematic body uses System.Numerics, so the Unity vector is copied component by
            // component.
            this.Kinematic.Position = new System.Numerics.Vector3(position.x, position.y, position.z);
        }

        Dictionary<int, BattleshipGridData> GetBattleshipGridDataDic()
        {
            // Load returns the null default when nothing has been saved under the key yet.
            Dictionary<int, BattleshipGridData> battleshipGridDataDic = 
                FrameWork.LocalStorageMgr.Load< Dictionary<int, BattleshipGridData>>(TEST_BATTLESHIP_GRID_KEY, null); 

            if( battleshipGridDataDic == null)
            {
                // Default layout as JSON, keyed by grid id, with a building id and construction
                // direction for each grid.
                battleshipGridDataDic = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<int, BattleshipGridData>>("{\"181\":{\"buildingId\":8001,\"constructionDirection\":0},\"180\":{\"buildingId\":2001,\"constructionDirection\":0},\"161\":{\"buildingId\":8001,\"constructionDirection\":0},\"199\":{\"buildingId\":8001,\"constructionDirection\":0},\"160\":{\"buildingId\":3001,\"constructionDirection\":0},\"198\":{\"buildingId\":3001,\"constructionDirection\":0}}");
            }

            return battleshipGridDataDic;
        }


        public bool CanRemoveBattleshipGrid(MapGridPos pos)
        {
            var grid = this.GetMapGrid(pos);
            // A cell counts as removable if either its construction or its terrain can be removed.
            return grid.Model.CanRemoveConstruction || grid.Model.CanRemoveTerrain;
        }

        public void AddBattleshipGrid(int id, MapGridPos pos)
        {
            bool succ = false;
            // Terrain is added without any energy check; only buildings go through the energy test
            // below.
            if (id == GameDefine.TerrainId)
            {
                succ = this.AddBattleshipGridTerrain(pos, false);
            }
            else
            {
                var building = TD_building.Data(id);

                // Building power is signed and added to the ship's energy, so a consumer has
                // negative power: with Energy 2 and power -3 the sum is -1 and the building is
                // refused.
                if (this.RunProperty.Energy + building.power < 0)
                {
                    FrameWork.EventMgr.EmitInCurFrame(EnumGameEvent.eNotEnoughEnergyToAddConstruction);
                    succ = false;
                }
                else
                {
                    succ = this.AddBattleshipGridConstruction(pos, id, EnumBattleshipGridConstructionDirection.eNormal);
                }
            }
            
            // Only a successful add saves the layout, refreshes properties, notifies listeners
            // with the id and plays the install sound.
            if (succ)
            {
                RecordBattleshipGrid();
                FrameWork.EventMgr.Emit(EnumGameEvent.eRefreshBattleshipProperty);
                FrameWork.EventMgr.EmitInCurFrame<int>(EnumGameEvent.eAddPlayerBattleshipGrid, id);
                FrameWork.AudioMgr.PlayEffect(TC_audio.InstallationConstruction);

            }
        }

        public IEnumerable<BattleshipGrid> FindCanBuildGridsByBuildId(int buildingId)
        {
            return FindGrids.FindCanBuildGridsByBuildId(buildingId);
        }

        public void ShowCanBuildTip(IEnumerable<BattleshipGrid> grids)
        {
            // Each grid receives its own terrain type so the tip can match the kind of cell.
            this.UpdateBattleshipGrids(grids, grid => grid.ShowCanBuildTip(grid.Model.TerrainType));
        }

        public void HideCanBuildTip(IEnumerable<BattleshipGrid> grids)
        {
            this.UpdateBattleshipGrids(grids, grid => grid.HideCanBuildTip(grid.Model.TerrainType));
        }

        public void RemoveBattleshipGrid(MapGridPos pos)
        {
            var grid = this.GetMapGrid(pos);
            // Only ground cells can be edited; any other terrain returns without events.
            if (grid.Model.TerrainType != EnumBattleshipGridTerrainType.eGround)
            {
                return;
            }
        
            bool succ = false;
            int removeId = 0;

            // Removing a building takes its power back out of the ship's energy: with Energy 3 and
            // a producer of power 5 the result is -2 and removal is refused, while removing a
            // consumer of power -2 raises energy.
            if(grid.Model.ConstructionType == EnumBattleshipGridConstructionType.eBuild)
            {
                removeId = grid.Model.ConstructionID;

                var building = TD_building.Data(grid.Model.ConstructionID);

                if (RunProperty.Energy - building.power < 0)
                {
                    FrameWork.EventMgr.EmitInCurFrame(EnumGameEvent.eNotEnoughEnergyToRemoveConstruction);
                    succ = false;
                }
                else
                {
                    succ = this.RemoveBattleshipGridConstruction(pos);
                }
            }
            else
            {
                // A cell without a building is treated as bare terrain and reported with
                // TerrainId.
                removeId = GameDefine.TerrainId;

                succ = this.RemoveBattleshipGridTerrain(pos);
            }

            if (succ)
            {
                FrameWork.EventMgr.Emit(EnumGameEvent.eRefreshBattleshipProperty);
                FrameWork.EventMgr.EmitInCurFrame<int>(EnumGameEvent.eRemovePlayerBattleshipGrid, removeId);
                RecordBattleshipGrid();
            }
        }


        /// <summary>
        /// Rebuilds the whole layout from GroundGridList on each change and overwrites the saved
        /// entry; Dictionary.Add would throw if two grids shared an Id.
        /// </summary>
        void RecordBattleshipGrid()
        {
            var dic = new Dictionary<int, BattleshipGridData>();
            foreach (var grid in GroundGridList)
            {
                var id = grid.Id;
                var data = new BattleshipGridData
                {
                    buildingId = grid.Model.ConstructionID == 0 ? GameDefine.TerrainId : grid.Model.ConstructionID,
                    constructionDirection = grid.Model.ConstructionDirection,
                };

                dic.Add(id, data);
            }

            FrameWork.LocalStorageMgr.Save(TEST_BATTLESHIP_GRID_KEY, dic);
        }

        public void Move(Vector3 direction)
        {
            // Only stores the direction; the steering behaviour applies movement when it is
            // updated.
            this.KinematicCustomBehaviour.Direction = new System.Numerics.Vector3(direction.x, direction.y, direction.z);
        }

        public override void Damage(float damage, int damageBattleshipGridId)
        {
            // The base reports the destroyed construction through the out id; a value above 0
            // means a building was lost and properties must be refreshed.
            base.Damage(damage, damageBattleshipGridId, out int  destroyConstructionId);
            if (destroyConstructionId > 0)
            {
                FrameWork.EventMgr.Emit(EnumGameEvent.eRefreshBattleshipProperty);
                FrameWork.EventMgr.EmitInCurFrame(EnumGameEvent.eDestroyPlayerBattleshipConstruction, destroyConstructionId);
            }
        }

        #endregion

        #region Battle
        public override void EnterBattleMode()
        {
            // The camera is adjusted before the base switch, and the view and event follow it, so
            // listeners see the new mode fully applied.
            GameController.Instance.UpdateCameraPositionZ(true);

            base.EnterBattleMode();

            this.View?.EnterBattleModel();

            FrameWork.EventMgr.Emit(EnumGameEvent.eEnterBattleMode);
        }

        public override void EnterBuildMode()
        {
            GameController.Instance.UpdateCameraPositionZ(false);

            base.EnterBuildMode();

            this.View?.EnterBuildMode();

            FrameWork.EventMgr.Emit(EnumGameEvent.eEnterBuildMode);
        }
        #endregion
    }
}
