/*
 * Connects a battleship grid cell's model to its view and to the battle manager, acting as both
 * attacker and receiver. On each Update where the building is not destroyed, the cell looks for a
 * target on a timer, advances the model, aims, and fires a bullet when the model allows. Damage,
 * repair, defense breaks and mode switches go to the model first and then to the view. Every view
 * call is skipped when View is not a BattleshipGridView.
 */
using UnityEngine;

namespace Battleship
{
    public class BattleshipGrid : MapGrid<BattleshipGridModel>, Game.IBattleshipAttacker, Game.IBattleshipReceiver
    {
        /// <summary>
        /// Countdown to the next target search; it starts at the table interval, so the first
        /// search waits one full period.
        /// </summary>
        private float mFindAttackTimer = ExcelTable.TC_global.findAttackTargetTime_s;
        
        private BattleshipGridView GridView => View as BattleshipGridView;

        public int BattleshipId => Model.BattleshipId;
        public int GridId => Id;
        public int BuildingId => Model.ConstructionID;
        
        /// <summary>
        /// Attack is the sum of the building's and the terrain's attack values.
        /// </summary>
        public float Damage => Model.ConstructionRunProperty.Attack + Model.TerrainRunProperty.Attack;
        public bool IsDestroy => Model.IsDestroyConstruction;
        public Vector3 Position => WorldPosition;
        public Quaternion Rotation => WorldRotation;

        public Vector3 EmitPosition
        {
            get
            {
                // Bullets start attPosY units from the cell along the model's current aim, because
                // the offset is rotated by AttackRotation; with no rotation the offset lies along
                // local y.
                var attPosY = ExcelTable.TD_building.Data(BuildingId).attPosY;
                var pos = WorldPosition + Model.AttackRotation * new Vector3(0, attPosY);
                return pos;
            }
        }
        
        public Game.IReceiver Target => Model.AttackTarget;
   

        /// <summary>
        /// Bounds are inclusive at both ends of each axis.
        /// </summary>
        public bool IsUseful =>
            Game.GameDefine.MinUsefulGridSize.x <= Pos.x &&
            Pos.x <= Game.GameDefine.MaxUsefulGridSize.x &&
            Game.GameDefine.MinUsefulGridSize.y <= Pos.y &&
            Pos.y <= Game.GameDefine.MaxUsefulGridSize.y;
        
        public void RefreshTerrain()
        {
            GridView?.RefreshTerrain();
        }

        public void RefreshConstruction()
        {
            GridView?.RefreshConstruction();
        }
        
        public void ShowCanBuildTip(EnumBattleshipGridTerrainType terrainType)
        {
            if (terrainType == EnumBattleshipGridTerrainType.eGround)
            {
                GridView?.SetCanBuildConstructionTipActive(true);
                return;
            }
            GridView?.SetCanBuildTerrainTipActive(true);

        }
        public void HideCanBuildTip(EnumBattleshipGridTerrainType terrainType)
        {
            if (terrainType == EnumBattleshipGridTerrainType.eGround)
            {
                GridView?.SetCanBuildConstructionTipActive(false);
                return;
            }
            GridView?.SetCanBuildTerrainTipActive(false);
        }

       
        
        /// <summary>
        /// The steps run in a fixed order: target search, model update, aiming from AttackRotation,
        /// then a fire check. A destroyed building skips all four.
        /// </summary>
        public void Update(float dt)
        {
            if (Model.IsDestroyConstruction)
            {
                return;
            }

            FindAttackTarget(dt);
            Model.Update(dt);
            AimedAttackTarget();
            CheckEmitBullet();
        }

        private void FindAttackTarget(float dt)
        {
            if (!Model.IsBattleModel)
            {
                return;
            }
            
            if (!Model.IsAttackConstruction)
            {
                return;
            }
            
            // The timer resets to the full interval instead of carrying the overshoot. Example:
            // with an interval of 0.5 and dt of 0.2 it goes 0.3, 0.1, -0.1, so the search runs on
            // the third frame.
            if ((mFindAttackTimer -= dt) <= 0)
            {
                mFindAttackTimer = ExcelTable.TC_global.findAttackTargetTime_s;
                //寻找攻击目标
                var target = Game.BattleMgr.Instance.FindAttackTarget(this);
                // The result is passed to the model even when it is null, and the view then plays
                // or stops the ready effect to match.
                Model.DoAffirmAttackTarget(target);

                if (target != null)
                {
                    GridView?.PlayEffectOfReadyAttack();
                }
                else
                {
                    GridView?.StopEffectOfReadyAttack();
                }
            }
        }

        private void AimedAttackTarget()
        {
            //设置瞄准
            GridView?.PlayEffectOfAimed(Model.AttackRotation);
        }

        private void CheckEmitBullet()
        {
            if (!Model.CanAttack)
            {
                return;
            }
            
            Model.DoAttack();
            // The bullet is registered after the model records the attack, with the building id,
            // this cell as source, and the model's current target.
            Game.BattleMgr.Instance.AddBullet(Model.ConstructionID, this, Model.AttackTarget);
            GridView?.PlayEffectOfAttack();
            GridView?.StopEffectOfReadyAttack();
        }
        
        /// <summary>
        /// Returns whether the model accepted the damage. The destroy effect plays only when the
        /// model reports the building destroyed after this hit.
        /// </summary>
        public bool DamageConstruction(float damage)
        {
            if (Model.DoDamage(damage))
            {
                GridView?.PlayEffectOfDamage();
                if (Model.IsDestroyConstruction)
                {
                    GridView?.PlayEffectOfDestroy();
                }

                return true;
            }

            return false;
        }

        public void RepairConstruction()
        {
            Model.DoRepair();
            GridView?.RefreshConstruction();
        }
        
        public void BreakDefense(int provideDefenseId)
        {
            Model.BreakProvideDefenseGridId(provideDefenseId);
            GridView?.RefreshDefense();
        }
        

        /// <summary>
        /// Clearing IsBattleModel stops target searches, because FindAttackTarget returns at once
        /// while it is false.
        /// </summary>
        public void EnterBuildMode()
        {
            Model.IsBattleModel = false;
            GridView?.PlayEnterBuildEffect();
        }

        public void EnterBattleMode()
        {
            Model.IsBattleModel = true;
            GridView?.PlayEnterBattleTipEffect();
        }
    }
}
