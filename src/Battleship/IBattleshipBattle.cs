/*
 * A ship in battle: its list of grid cells and its world-space position and rotation.
 */
namespace Battleship
{
    using System.Collections.Generic;

    using UnityEngine;

    public interface IBattleshipBattle
    {
        List<BattleshipGrid> MapGridList { get; }
        Vector3 WorldPosition { get; set; }
        Quaternion WorldRotation { get; set; }
    }
}
