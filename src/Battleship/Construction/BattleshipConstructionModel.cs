/*
 * Models the construction on one grid cell. ChangeConstruction loads a building row by id, or
 * clears it for ids of zero or below, and the nested AttackModel drives targeting. The AttackModel
 * shares the base model's init and run property instances, so its cooldown lives in the run set
 * and follows each new row. Each frame the owner calls Update, reads CanAttack and AttackRotation,
 * sets a target with DoAffirmAttackTarget and calls DoAttack to restart the cooldown. Every public
 * attack entry goes through Attack, which is null unless the current building's type is eAttack,
 * so those calls do nothing for other buildings.
 */
namespace Battleship.Construction
{
    using ExcelTable;
    using Game;
    using System;
    using UnityEngine;

    
    public class BattleshipConstructionModel : Building.BattleshipBuildingModel
    {
        /// <summary>
        /// CanAttack needs two flags, both refreshed in Update: the run set's cooldown check, and
        /// the weapon rotation being within affirmAngle of the target direction.
        /// </summary>
        public class AttackModel
        {
            public TD_building Build { set; get; }
            public IMapGrid MapGrid { set; get; }
            public Property.BattleshipGridProperty InitProperty { set; get; }
            public Property.BattleshipGridProperty RunProperty { set; get; }


            private bool IsAffirmAttackTarget { set; get; }
            private bool IsTimeToAttack { set; get; }
            
            public bool CanAttack => this.IsTimeToAttack && this.IsAffirmAttackTarget;

            public IReceiver AttackTarget { private set; get; }
            public Quaternion AttackRotation { private set; get; }

            
            /// <summary>
            /// Order matters: the no-target reset runs first, the cooldown check second, and the
            /// rotation step last. The rotation step is what sets or clears the aim flag for this
            /// frame.
            /// </summary>
            public void Update(float dt) {
                this.CheckIsUsefulAttackTarget();
                this.CheckCanAttack(dt);
                this.UpdateRotation(dt);
            } 
            
            public void AffirmAttackTarget(IReceiver receiver) {
                this.AttackTarget = receiver;
            }

            /// <summary>
            /// Restarts the run cooldown from the initial AttackTime and drops IsTimeToAttack.
            /// CanAttack then stays false until a later Update in which DoCheckCanAttack returns
            /// true.
            /// </summary>
            public void Attack() {
                this.RunProperty.DoResetAttackTime(this.InitProperty.AttackTime);
                this.IsTimeToAttack = false;
            }

            /// <summary>
            /// On every frame without a target, the run set's attack time is reset to the initial
            /// AttackTime.
            /// </summary>
            private void CheckIsUsefulAttackTarget() {
                if (null == this.AttackTarget) {
                    this.RunProperty.DoResetAttackTime(this.InitProperty.AttackTime);
                }
            } 
            
            /// <summary>
            /// Without a target, IsTimeToAttack keeps its old value. CanAttack is still false
            /// because UpdateRotation clears the aim flag in that case.
            /// </summary>
            private void CheckCanAttack(float dt) {
                if (null == this.AttackTarget) {
                    return;
                }

                this.IsTimeToAttack = this.RunProperty.DoCheckCanAttack(dt);
            }
            
            /// <summary>
            /// Without a target, the goal is the grid's own world rotation, so the weapon eases
            /// back toward rest at a fraction of rotationSpeed times dt per frame.
            /// </summary>
            private void UpdateRotation(float dt) {
                var targetRotation = this.MapGrid.WorldRotation;
                if (null != this.AttackTarget) {
                    var normalDir = (Vector2)(this.AttackTarget.Position - this.MapGrid.WorldPosition).normalized;
                    // Aim angle worked through: a target straight to the right gives normalDir
                    // (1,0). SignedAngle(up, right) is -90, so the goal is a -90 degree turn about
                    // the z axis.
                    targetRotation = Quaternion.AngleAxis(Vector2.SignedAngle(Vector2.up, normalDir), Vector3.forward);
                    this.AttackRotation = Quaternion.Lerp(this.AttackRotation, targetRotation, this.Build.rotationSpeed * dt);
                }

                if (false == this.AttackRotation.Equals(targetRotation)) {
                    this.AttackRotation = Quaternion.Lerp(this.AttackRotation, targetRotation, this.Build.rotationSpeed * dt);
                }

                if (null != this.AttackTarget)
                {
                    // Only the z euler angles are compared, because aiming is a 2D turn about z.
                    this.IsAffirmAttackTarget = this.IsAffirm(this.AttackRotation.eulerAngles.z, targetRotation.eulerAngles.z);
                }
                else
                {
                    this.IsAffirmAttackTarget = false; 
                }
            }
            
            /// <summary>
            /// An affirmAngle of zero or less accepts any heading. Otherwise DeltaAngle takes the
            /// shortest signed gap in degrees. For example, 350 and 10 give a gap of 20, which
            /// passes when affirmAngle is 30.
            /// </summary>
            private bool IsAffirm(float curRotation, float targetRotation) {
                if (this.Build.affirmAngle <= 0) {
                    return true;
                }

                return Math.Abs(Mathf.DeltaAngle(curRotation, targetRotation)) < Math.Abs(this.Build.affirmAngle);
            }
        }
        
        
        private AttackModel mAttack;



        public EnumBattleshipGridConstructionType ConstructionType { get; private set; }


        /// <summary>
        /// Resolves to mAttack only while the current row's type is eAttack. A null Building also
        /// yields null.
        /// </summary>
        private AttackModel Attack => this.Building?.type == (int)TE_buildingType.eAttack ? mAttack : null;

        public bool IsAttackConstruction => null != Attack;

        public IReceiver AttackTarget => Attack?.AttackTarget;

        public Quaternion AttackRotation => Attack?.AttackRotation ?? Quaternion.identity; 

        public bool CanAttack => Attack?.CanAttack ?? false;

        
        /// <summary>
        /// mAttack is built once and reused across every ChangeConstruction call. Its Build is
        /// filled in by ChangeConstruction.
        /// </summary>
        public BattleshipConstructionModel(IMapGrid mapGrid)
            :base(mapGrid)
        {
            this.mAttack = new AttackModel();
            this.mAttack.InitProperty = this.mInitProperty;
            this.mAttack.RunProperty = this.mRunProperty;
            this.mAttack.MapGrid = mapGrid;
        }


        /// <summary>
        /// Building is assigned first, so both property sets are refreshed before mAttack.Build
        /// switches. After that, rotationSpeed and affirmAngle come from the new row. An id of 0
        /// gives eNone and a null building.
        /// </summary>
        public void ChangeConstruction(int constructionID)
        {
            this.Building = constructionID > 0 ? TD_building.Data(constructionID) : null;
            this.ConstructionType =
                constructionID == 0 ? EnumBattleshipGridConstructionType.eNone : EnumBattleshipGridConstructionType.eBuild;

            this.mAttack.Build = this.Building;
        }

        public void Update(float dt) {
            Attack?.Update(dt);
        }

        public void DoAffirmAttackTarget(IReceiver receiver) {
            Attack?.AffirmAttackTarget(receiver);
        }

        public void DoAttack() {
            Attack?.Attack();
        }
    }
}
