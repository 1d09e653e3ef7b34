/*
 * Joins the steering kinematic getters and setters with a Unity GameObject and the ship it shows.
 */
namespace Battleship
{
    using RENRINO.SteeringBehaviour.Interface;

    using UnityEngine;

    public interface IBattleshipBattleView : IKinematicView, IKinematicSet
    {
        GameObject GameObject { get; }
        IBattleshipBattle Battleship { get; set; }
    }
}
