/*
 * Whole-ship stat totals. AddProperty and ReduceProperty add or subtract one grid's stats, so the
 * totals stay equal to the sum over the grids that were added and not removed. AttackTime is left
 * out of both methods and Clear, and it is never assigned here, so it reads 0. Speed is the fixed
 * GameDefine.BattleshipSpeed rather than anything derived from the summed Power or Wight.
 */
using Battleship.Property;
using RENRINO.SteeringBehaviour.Interface;
using Game;
using System.Numerics;
using UnityEngine;

namespace Battleship.Property
{
    public class BattleshipProperty : IBattleshipProperty
    {
		public float Energy { get; set; }

		public float Power { get; set; }

		public float Wight { get; set; }

		public float Attack { get; set; }

		public float AttackTime { get; }

		public float Defense { get; set; }

		public float Hp { get; set; }

		public float Speed 
		{ 
			get
			{
				return GameDefine.BattleshipSpeed;
			} 
		}

		public void Clear()
		{
            this.Energy = this.Power = this.Wight = this.Attack = this.Defense = this.Hp = 0;
        }

		public void AddProperty(IBattleshipProperty property)
		{
            this.Energy += property.Energy;
            this.Power += property.Power;
            this.Wight += property.Wight;
            this.Attack += property.Attack;
            this.Defense += property.Defense;
            this.Hp += property.Hp;
        }

		public void ReduceProperty(IBattleshipProperty property)
		{
            this.Energy -= property.Energy;
            this.Power -= property.Power;
            this.Wight -= property.Wight;
            this.Attack -= property.Attack;
            this.Defense -= property.Defense;
            this.Hp -= property.Hp;
        }
    }

    public class IBattleshipBattleBuildView
    {
    }
}
