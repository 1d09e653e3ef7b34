/*
 * Holds the state of one battleship grid and forwards its combat calls. Terrain and construction
 * data live in two inner models that OnSet builds from MapGrid, so MapGrid must be set, then OnSet
 * called, before the setters or most getters are used. Terrain mask, construction direction, ban
 * flag and defense links are kept here directly. Each shield link is stored twice: a full provider
 * set and a running set. Breaking a link removes it only from the running set, and repair restores
 * it.
 */
using System.Collections.Generic;
using Battleship.Property;
using Game;
using UnityEngine;

namespace Battleship
{
    public class BattleshipGridModel : IPathFinderMapGridModel,IMapGridCustom
    {
        public int BattleshipId { get; }
        
        /// <summary>
        /// Both models stay null until OnSet; members that reach them without ?. throw before then.
        /// </summary>
        private Construction.BattleshipConstructionModel ConstructionModel { get; set; }
        private Terrain.BattleshipTerrainModel TerrainModel { get; set; }

        public IMapGrid MapGrid { get; set; }
        
        public EnumBattleshipGridTerrainType TerrainType
        {
            // Before OnSet creates the models, this reads as eNone; the setter would throw on any
            // other value until then.
            get => TerrainModel?.TerrainType ?? EnumBattleshipGridTerrainType.eNone;
            set
            {
                if (value == TerrainType)
                {
                    return;
                }

                TerrainModel.ChangeTerrain(value);
            }
        }

        /// <summary>
        /// A plain bit mask with no checks; edge bits are set and toggled by the terrain builder,
        /// which relies on them staying in step.
        /// </summary>
        public EnumBattleshipGridTerrainMask TerrainMask { get; set; }
        
        /// <summary>
        /// Reads 0 when no construction model exists. Setting the current value is a no-op.
        /// </summary>
        public int ConstructionID
        {
            get => ConstructionModel?.Id ?? 0;
            set
            {
                if (value == ConstructionID)
                {
                    return;
                }

                ConstructionModel.ChangeConstruction(value);
            }
        }
        /// <summary>
        /// Stored apart from the construction model, so changing ConstructionID does not reset it;
        /// callers set both.
        /// </summary>
        public EnumBattleshipGridConstructionDirection ConstructionDirection { get; set; }
        
        public EnumBattleshipGridConstructionType ConstructionType => ConstructionModel?.ConstructionType ?? EnumBattleshipGridConstructionType.eNone;
        /// <summary>
        /// Throws before OnSet, because the construction model is null until then.
        /// </summary>
        public ExcelTable.TE_buildingType BuildingType =>
            (ExcelTable.TE_buildingType)ConstructionModel.Building.type;
        
        /// <summary>
        /// Only built constructions can be removed, and terrain can never be removed here.
        /// </summary>
        public bool CanRemoveConstruction => ConstructionType == EnumBattleshipGridConstructionType.eBuild;
        public bool CanRemoveTerrain => false;
       
        public bool IsBanBuild { get; set; }
        /// <summary>
        /// A grid counts as defended only while at least one provider's shield is unbroken.
        /// </summary>
        public bool IsDefense => ConstructionType == EnumBattleshipGridConstructionType.eBuild &&
                                 RunningProvideDefenseGridIdSet.Count > 0;

        public IBattleshipProperty ConstructionInitProperty => ConstructionModel.InitProperty;
        public IBattleshipProperty ConstructionRunProperty => ConstructionModel.RunProperty;
        public IBattleshipProperty TerrainInitProperty => TerrainModel.InitProperty;
        public IBattleshipProperty TerrainRunProperty => TerrainModel.RunProperty;
        public string ConstructionPrefabUrl => ConstructionModel.PrefabUrl;
        public string TerrainPrefabUrl => TerrainModel.PrefabUrl;

        /// <summary>
        /// Reads the run property's Hp, so a value of 0 or below counts as destroyed. For example,
        /// Hp 0 gives true.
        /// </summary>
        public bool IsDestroyConstruction => ConstructionRunProperty.Hp <= 0;
        public bool IsDestroyTerrain => TerrainRunProperty.Hp <= 0;

        /// <summary>
        /// Ids of the grids this grid shields, filled while it is a provider.
        /// </summary>
        public HashSet<int> DefenseGridIdSet { get; } = new HashSet<int>();
        /// <summary>
        /// ProvideDefenseGridIdSet holds all linked providers; RunningProvideDefenseGridIdSet holds
        /// those not currently broken.
        /// </summary>
        private HashSet<int> ProvideDefenseGridIdSet { get; set; } = new HashSet<int>();
        public HashSet<int> RunningProvideDefenseGridIdSet { get; } = new HashSet<int>();

        /// <summary>
        /// False by default, so Update ignores the construction model until battle mode is switched
        /// on.
        /// </summary>
        public bool IsBattleModel { get; set; } = false;

        public bool IsAttackConstruction => ConstructionModel.IsAttackConstruction;
        public IReceiver AttackTarget => ConstructionModel.AttackTarget;
        public bool HasAttackTarget => ConstructionModel.AttackTarget != null;
        
        public Quaternion AttackRotation => ConstructionModel.AttackRotation;
        public bool CanAttack => ConstructionModel.CanAttack;

        public BattleshipGridModel(int battleshipId)
        {
            BattleshipId = battleshipId;
        }

        /// <summary>
        /// Both models are built from MapGrid, so MapGrid must be assigned before this is called.
        /// </summary>
        public void OnSet()
        {
            ConstructionModel = new Construction.BattleshipConstructionModel(this.MapGrid);
            TerrainModel = new Terrain.BattleshipTerrainModel(this.MapGrid);
            
        }

        public void OnCancelSet()
        {
   
        }

        /// <summary>
        /// Passable only when the grid is ground and carries no construction. A peripheral grid, or
        /// ground with a building on it, blocks.
        /// </summary>
        public bool CanPass()
        {
            return TerrainType == EnumBattleshipGridTerrainType.eGround &&
                   ConstructionType == EnumBattleshipGridConstructionType.eNone;
        }
        
        

        public void Update(float dt)
        {
            if (!IsBattleModel)
            {
                return;
            }
            ConstructionModel.Update(dt);
        }
        
        public void DoAffirmAttackTarget(IReceiver receiver)
        {
            ConstructionModel.DoAffirmAttackTarget(receiver);
        }

        public void DoAttack()
        {
            ConstructionModel.DoAttack();
        }

        /// <summary>
        /// Once the construction is destroyed, its attack target is cleared so it stops firing.
        /// </summary>
        public bool DoDamage(float damage)
        {
            // Damage to an already destroyed construction is ignored and reports false.
            if (IsDestroyConstruction)
            {
                return false;
            }
                
            var ret = ConstructionModel.DoDamage(damage);
            // Checking again after the hit catches the moment Hp reaches 0, so the target is
            // cleared once, on that hit.
            if (IsDestroyConstruction)
            {
                ConstructionModel.DoAffirmAttackTarget(null);
            }

            return ret;
        }

        /// <summary>
        /// Repair restores every broken shield from the full provider set.
        /// </summary>
        public void DoRepair()
        {
            ConstructionModel.DoRepair();
            
            // Clearing first and copying makes the running set equal the provider set. For
            // example, providers {3, 7} with 7 broken gives running {3, 7} again.
            RunningProvideDefenseGridIdSet.Clear();
            foreach (var item in ProvideDefenseGridIdSet)
            {
                RunningProvideDefenseGridIdSet.Add(item);
            }
        }
        
        public void AddProvideDefenseGridId(int gridId)
        {
            // A new link is active at once, so the grid counts as defended straight away if it
            // holds a built construction.
            ProvideDefenseGridIdSet.Add(gridId);
            RunningProvideDefenseGridIdSet.Add(gridId);
        }

        public void RemoveProvideDefenseGridId(int gridId)
        {
            // Removing from both sets drops the link fully, so a later repair cannot bring it
            // back.
            ProvideDefenseGridIdSet.Remove(gridId);
            RunningProvideDefenseGridIdSet.Remove(gridId);
        }

        public void BreakProvideDefenseGridId(int gridId)
        {
            // Only the running set loses the id, so IsDefense may turn false while DoRepair can
            // still restore the link.
            RunningProvideDefenseGridIdSet.Remove(gridId);
        }

    }
}
