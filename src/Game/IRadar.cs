/*
 * Radar contact always tied to an enemy battleship, describing it through a 2D Offset, Distance
 * and Direction plus a 3D Rotation; it only serves as a target.
 */
using Battleship;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// 雷达(只要是这个雷达,那么一定是敌方)
    /// 这个做为攻击目标
    /// point类型的攻击目标,没有挨打的逻辑的.
    /// </summary>
    public interface IRadar
    {
        EnemyBattleship Enemy { get; }
        public Vector2 Offset { get; }
        public float Distance { get; }
        public Vector2 Direction { get; }
        public Quaternion Rotation { get; }

    }
}
