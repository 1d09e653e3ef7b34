/*
 * Models one ship as a square grid of tiles centred on the origin. Terrain and construction tiles
 * are added and removed through the two builders, and each change adjusts the per-building counts,
 * the summed initial properties and the tile visuals. Run properties, and with them hit points and
 * maximum speed, are rebuilt from every ground tile whenever stats can change. Update advances the
 * tiles and the kinematic body, then copies the body's pose into WorldPosition and WorldRotation,
 * which the attached view reads. Damage passes first through the tiles that defend the hit tile,
 * and only then reaches the tile itself.
 */
#region

using System.Collections.Generic;
using RENRINO.SteeringBehaviour.Core;
using System;
using System.Linq;
using Battleship.Helper;
using Battleship.Property;
using Game;
using static Map;
using Quaternion = UnityEngine.Quaternion;

#endregion

namespace Battleship
{
    public abstract class Battleship : Square<BattleshipGrid>, IBattleshipBattle
    {
        /// <summary>
        /// Computed once per type and used by GetMaxLength.
        /// </summary>
        private static float Sqrt2 { get; } = (float)Math.Sqrt(2);

        #region Data

        /// <summary>
        /// Read once from GameDefine when the type initialises, and shared by every ship for the
        /// base square's size.
        /// </summary>
        private static int sGridSize = GameDefine.GridPixel;
        private static int sHalfMapSize = GameDefine.HalfMapGridCount;

        /// <summary>
        /// Last id handed out, shared across all ships; the first ship gets 1.
        /// </summary>
        private static int sId = 0;

        public int Id { get; }

        #endregion

        #region MapGridPos

        public IEnumerable<BattleshipGrid> GroundGridList => TerrainBuilder.GroundGridList;

        public IEnumerable<BattleshipGrid> ConstructionGridList => ConstructionBuilder.AllConstructionGridList;

        public IEnumerable<BattleshipGrid> AttackGridList => ConstructionBuilder.AttackConstructionGridList;

        public int AttackTargetBattleshipId { get; private set; }

        public EnumBattleshipState BattleshipState { get; set; }

        /// <summary>
        /// Hp here is the sum rebuilt by UpdateRunProperty, so the ship counts as destroyed once
        /// its tiles' run hit points add up to zero or less.
        /// </summary>
        public bool IsDestroy => RunProperty.Hp <= 0;

        /// <summary>
        /// Converts the kinematic System.Numerics delta velocity into a Unity vector, dropping any
        /// Z part.
        /// </summary>
        public UnityEngine.Vector2 DeltaVelocity => new(Kinematic.deltaVelocity.X, Kinematic.deltaVelocity.Y);

        #region Property

        #region Kinematic

        public KinematicCharacter Kinematic { get; } = new();

        #endregion

        #region Property

        internal BattleshipProperty InitProperty { get; } = new BattleshipProperty();
        internal BattleshipProperty RunProperty { get; } = new BattleshipProperty();

        #endregion

        #endregion

        #endregion

        #region 显示相关

        protected IBattleshipBattleView View { get; set; }

        #endregion

        #region Flag

        public bool IsBattleModel { get; protected set; } = true;

        #endregion

        #region Builder

        internal BattleshipFindGrids FindGrids { get; }

        internal BattleshipBuilder.Terrain TerrainBuilder { get; }

        internal BattleshipBuilder.Construction ConstructionBuilder { get; }

        #endregion

        #region Building

        /// <summary>
        /// Maps building id to how many tiles currently hold it; terrain tiles are counted under
        /// GameDefine.TerrainId.
        /// </summary>
        public Dictionary<int, int> BuildingDic { get; } = new Dictionary<int, int>();

        #endregion

        /// <summary>
        /// The square spans -half to +half on both axes; for example, a half count of 5 gives
        /// corners (-5,-5) and (5,5).
        /// </summary>
        public Battleship() : base(sGridSize, new MapGridPos(-sHalfMapSize, -sHalfMapSize),
            new MapGridPos(+sHalfMapSize, +sHalfMapSize))
        {
            // Increments the shared counter and takes the new value, so ids rise by one with each
            // ship created.
            Id = sId = sId + 1;
            TerrainBuilder = new BattleshipBuilder.Terrain(this);
            ConstructionBuilder = new BattleshipBuilder.Construction(this);
            FindGrids = new BattleshipFindGrids(this);

            // Every tile gets a model tagged with this ship's id before any terrain or
            // construction is added.
            foreach (var grid in MapGridList)
            {
                grid.Model = new BattleshipGridModel(Id);
            }
        }

        public void SetView(IBattleshipBattleView view)
        {
            if (view != null)
            {
                Kinematic.View = view;
                View = view;
                View.Battleship = this;
            }
            else
            {
                // On detach, the old view's back-reference is cleared before the ship drops it, so
                // the view can tear down its tile views.
                if (View != null)
                {
                    View.Battleship = null;
                }

                View = null;
                Kinematic.View = null;
            }
        }

        /// <summary>
        /// Each key is a tile id converted to a grid position. Terrain is added with isInit set,
        /// which skips the peripheral check, and any construction goes on afterwards. A building id
        /// of 0 or the terrain id adds terrain only, because AddBattleshipGridConstruction rejects
        /// both.
        /// </summary>
        public void InitBattleshipGridData(Dictionary<int, BattleshipGridData> battleshipGridDataDic)
        {
            foreach (var kv in battleshipGridDataDic)
            {
                var pos = GetMapGridPos(kv.Key);
                AddBattleshipGridTerrain(pos, true);
                AddBattleshipGridConstruction(pos, kv.Value.buildingId, kv.Value.constructionDirection);
            }
        }

        public void Update(float dt)
        {
            //update grid
            foreach (var grid in GroundGridList)
            {
                grid.Update(dt);
            }

            //update kinematic
            Kinematic.Update(dt);
            // Copied after Kinematic.Update so the world pose reflects this frame's motion.
            WorldPosition = new(Kinematic.Position.X, Kinematic.Position.Y, Kinematic.Position.Z);
            // Rotation is offset by GameDefine.InitWorldRotation and applied about the Z axis.
            WorldRotation = Quaternion.AngleAxis(Kinematic.Rotation - GameDefine.InitWorldRotation,
                UnityEngine.Vector3.forward);
        }

        #region Build

        protected bool AddBattleshipGridTerrain(MapGridPos pos, bool isInit)
        {
            var grid = GetMapGrid(
                pos);
            if (grid == null)
            {
                return false;
            }

            if (!grid.IsUseful)
            {
                return false;
            }

            if (grid.Model.IsBanBuild)
            {
                return false;
            }

            // After initial loading, new terrain may only be placed on tiles whose terrain type is
            // peripheral.
            if (!isInit && grid.Model.TerrainType != EnumBattleshipGridTerrainType.ePeripheral)
            {
                return false;
            }

            // 建筑
            AddBuilding(GameDefine.TerrainId);

            // 地块
            var updateGridSet = TerrainBuilder.CreateGrid(grid);
            // 属性
            AddInitProperty(grid.Model.TerrainInitProperty);
            // 更新UI
            UpdateBattleshipGrids(updateGridSet,
                refreshBattleshipGrid => { refreshBattleshipGrid.RefreshTerrain(); });

            return true;
        }

        protected bool RemoveBattleshipGridTerrain(MapGridPos pos)
        {
            var grid = GetMapGrid(pos);
            if (grid == null)
            {
                return false;
            }

            if (grid.Model.IsBanBuild)
            {
                return false;
            }

            //建筑
            RemoveBuilding(GameDefine.TerrainId);

            // 属性
            RemoveInitProperty(grid.Model.TerrainInitProperty);

            var updateGridSet = TerrainBuilder.DestroyGrid(grid);

            // 更新UI
            UpdateBattleshipGrids(updateGridSet,
                refreshBattleshipGrid => { refreshBattleshipGrid.RefreshTerrain(); });

            return true;
        }

        protected bool AddBattleshipGridConstruction(MapGridPos pos, int constructionId,
            EnumBattleshipGridConstructionDirection direction)
        {
            var grid = GetMapGrid(
                pos);
            if (grid == null)
            {
                return false;
            }

            // Id 0 and the terrain id are not construction ids, so both are refused.
            if (constructionId == 0 || constructionId == GameDefine.TerrainId)
            {
                return false;
            }

            if (grid.Model.IsBanBuild)
            {
                return false;
            }

            if (grid.Model.TerrainType != EnumBattleshipGridTerrainType.eGround)
            {
                return false;
            }

            // A ground tile holds at most one construction, so an occupied tile is refused.
            if (grid.Model.ConstructionType != EnumBattleshipGridConstructionType.eNone)
            {
                return false;
            }

            // 建筑
            AddBuilding(constructionId);

            var updateGridSet = ConstructionBuilder.CreateGrid(grid, constructionId, direction);
            // 属性
            AddInitProperty(grid.Model.ConstructionInitProperty);
            // 更新UI
            UpdateBattleshipGrids(updateGridSet,
                refreshBattleshipGrid => { refreshBattleshipGrid.RefreshConstruction(); });

            return true;
        }

        protected bool RemoveBattleshipGridConstruction(MapGridPos pos)
        {
            var grid = GetMapGrid(pos);
            if (grid == null)
            {
                return false;
            }

            if (grid.Model.IsBanBuild)
            {
                return false;
            }

            if (grid.Model.TerrainType != EnumBattleshipGridTerrainType.eGround)
            {
                return false;
            }

            if (grid.Model.ConstructionType == EnumBattleshipGridConstructionType.eNone)
            {
                return false;
            }

            //建筑
            RemoveBuilding(grid.Model.ConstructionID);

            // 属性
            RemoveInitProperty(grid.Model.ConstructionInitProperty);

            var updateGridSet = ConstructionBuilder.DestroyGrid(grid);
            // Run stats are rebuilt again once the building is off the grid.
            UpdateRunProperty();
            // 更新UI
            UpdateBattleshipGrids(updateGridSet,
                refreshBattleshipGrid => { refreshBattleshipGrid.RefreshConstruction(); });

            return true;
        }

        private void AddBuilding(int buildingId)
        {
            // The first add stores 1 and later adds increment it; for example, three adds of one
            // id leave a count of 3.
            if (!BuildingDic.TryAdd(buildingId, 1))
            {
                BuildingDic[buildingId] += 1;
            }
        }

        private void RemoveBuilding(int buildingId)
        {
            // Ids never added are ignored. A count that reaches zero stays in the dictionary.
            if (BuildingDic.ContainsKey(buildingId))
            {
                BuildingDic[buildingId] -= 1;
            }
        }

        #endregion

        #region 格子可能有依赖关系，需要更新依赖之间格子显示

        /// <summary>
        /// The builders return the set of tiles affected by a change, since neighbouring tiles may
        /// depend on each other's display, and the given refresh action runs on each of them.
        /// </summary>
        protected void UpdateBattleshipGrids(IEnumerable<BattleshipGrid> refreshBattleshipGridSet,
            Action<BattleshipGrid> doSomeThing)
        {
            foreach (var grid in refreshBattleshipGridSet)
            {
                doSomeThing(grid);
            }
        }

        #endregion

        #region Property

        private void AddInitProperty(IBattleshipProperty gridProperty)
        {
            InitProperty.AddProperty(gridProperty);
            UpdateRunProperty();
        }

        private void RemoveInitProperty(IBattleshipProperty gridProperty)
        {
            InitProperty.ReduceProperty(gridProperty);
            UpdateRunProperty();
        }

        /// <summary>
        /// Run properties are not adjusted step by step: they are cleared and summed again from the
        /// terrain and construction run values of every ground tile. Maximum speed then follows the
        /// new speed total.
        /// </summary>
        private void UpdateRunProperty()
        {
            RunProperty.Clear();
            foreach (var grid in GroundGridList)
            {
                RunProperty.AddProperty(grid.Model.TerrainRunProperty);
                RunProperty.AddProperty(grid.Model.ConstructionRunProperty);
            }

            Kinematic.MaxSpeed = RunProperty.Speed;
        }

        #endregion


        public void SetAttackTargetId(int battleshipId)
        {
            AttackTargetBattleshipId = battleshipId;
        }

        public virtual void Damage(float damage, int damageBattleshipGridId)
        {
            Damage(damage, damageBattleshipGridId, out _);
        }

        /// <summary>
        /// Reports -1 through destroyBuildingId when the tile id is unknown or nothing was
        /// destroyed.
        /// </summary>
        protected void Damage(float damage, int damageBattleshipGridId, out int destroyBuildingId)
        {
            var grid = GetMapGrid(damageBattleshipGridId);
            destroyBuildingId = -1;

            if (grid == null)
            {
                return;
            }

            // Defenders come first. The first provider whose DamageConstruction returns true takes
            // the whole hit, and the method then returns, so the target tile is untouched.
            foreach (var providerId in grid.Model.RunningProvideDefenseGridIdSet)
            {
                var providerGrid = GetMapGrid(providerId);
                if (providerGrid != null && providerGrid.DamageConstruction(damage))
                {
                    // Once a provider has absorbed the hit, each tile it defends drops its link to
                    // that provider.
                    foreach (var defenseId in providerGrid.Model.DefenseGridIdSet)
                    {
                        var defenseGrid = GetMapGrid(defenseId);
                        defenseGrid.BreakDefense(providerId);
                    }

                    // A destroyed provider reports its building id and triggers a rebuild, so its
                    // stats drop out of the totals.
                    if (providerGrid.IsDestroy)
                    {
                        destroyBuildingId = providerGrid.BuildingId;
                        UpdateRunProperty();
                    }

                    return;
                }
            }

            // No provider absorbed the hit, so the target tile's own construction takes it.
            if (grid.DamageConstruction(damage))
            {
                if (grid.IsDestroy)
                {
                    destroyBuildingId = grid.BuildingId;
                    UpdateRunProperty();
                }
            }
        }

        /// <summary>
        /// Every construction is repaired first and stats are rebuilt once at the end.
        /// </summary>
        public void Repair()
        {
            foreach (var grid in ConstructionGridList)
            {
                grid.RepairConstruction();
            }

            UpdateRunProperty();
        }


        public void Destroy()
        {
        }

        /// <summary>
        /// Sets the ship flag and then switches every tile, not only the built ones.
        /// </summary>
        public virtual void EnterBattleMode()
        {
            IsBattleModel = true;
            foreach (var grid in MapGridList)
            {
                grid.EnterBattleMode();
            }
        }

        public virtual void EnterBuildMode()
        {
            IsBattleModel = false;
            foreach (var grid in MapGridList)
            {
                grid.EnterBuildMode();
            }
        }

        /// <summary>
        /// Takes the larger absolute local coordinate of the farthest terrain tile and scales it by
        /// the square root of two, giving the half-diagonal of the square that bounds it. For
        /// example, a tile at (3,-4) gives 4 × 1.414 ≈ 5.66.
        /// </summary>
        public float GetMaxLength()
        {
            var grid = TerrainBuilder.FarthestGrid;
            return Math.Max(Math.Abs(grid.LocalPosition.x), Math.Abs(grid.LocalPosition.y)) * Sqrt2;
        }
    }
}
