/*
 * Per-grid stats copied from a building table row. SetBuild maps the row's power to Energy and
 * impetus to Power, and a null row zeroes every stat. AttackTime is a countdown: DoCheckCanAttack
 * subtracts elapsed time and reports readiness, and the caller restarts it with DoResetAttackTime.
 * For example, 1.0 at 0.02 per step becomes ready after 50 steps. DoDamage floors Hp at 0, and
 * DoRepair sets Hp to the given value.
 */
using Battleship.Property;
using RENRINO.SteeringBehaviour.Interface;
using ExcelTable;
using System;
using System.Numerics;
using UnityEngine;

namespace Battleship.Property
{
    public class BattleshipGridProperty : IBattleshipProperty
    {
		public float Energy { get; protected set; }

		public float Power { get; protected set; }

		public float Wight { get; protected set; }
		
		public float Attack { get; protected set; }

		public float AttackTime { get; protected set; }

		public float Defense { get; protected set; }

		public float Hp { get; protected set; }

		public void SetBuild(TD_building building) 
        {
            if (building == null)
			{
                this.Energy = this.Power = this.Wight = this.Attack = this.AttackTime = this.Defense = this.Hp = 0;
				return;
			}
            this.Energy = building.power;
            this.Power = building.impetus;
            this.Wight = building.wight;
            this.Attack = building.att;
            this.AttackTime = building.attSpeed;
            this.Defense = building.def;
            this.Hp = building.hp;
        }

        public void FixedEnergy()
		{
            // Clamps energy to 0 or above, so a consumer (negative power) contributes no negative
            // energy once this has run.
            this.Energy = System.Math.Max(0, this.Energy);
        }

        public bool DoCheckCanAttack(float dt)
		{
            this.AttackTime -= dt;

            return this.AttackTime <= 0;
        }

        public void DoResetAttackTime(float initAttackTime)
		{
            this.AttackTime = initAttackTime;
        }

        public void DoDamage(float damage)
		{
            this.Hp = System.Math.Max(0, this.Hp - damage);
        }

        public void DoRepair(float initHp)
		{
            this.Hp = initHp;
        }
    }
}
