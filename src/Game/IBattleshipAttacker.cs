/*
 * Attacker mounted on a battleship, located by battleship, grid and building ids, carrying its
 * damage value and current receiver target.
 */
namespace Game
{
    public interface IBattleshipAttacker : IAttacker
    {
        public int BattleshipId { get; }
        public int GridId { get; }
        public int BuildingId { get; }
        public float Damage { get; }
        /// <summary>
        /// 目标
        /// </summary>
        public IReceiver Target { get; }

    }
}
