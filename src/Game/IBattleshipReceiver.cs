/*
 * Point target that belongs to a battleship, addressed by battleship id plus grid id.
 */
using RENRINO.SteeringBehaviour.Interface;

namespace Game
{
    /// <summary>
    /// 战舰挨打目标,专门为战舰设定的.
    /// </summary>
    public interface IBattleshipReceiver : IReceiver
    {
        public int BattleshipId { get; }
        public int GridId { get; }
    }
}
