/*
 * Read-only battleship statistics, all floats; implementers expose them without setters.
 */
namespace Battleship.Property
{
    public interface IBattleshipProperty
    {
        public float Energy { get; }
        public float Power { get; }
        public float Wight { get; }
        public float Attack { get; }
        public float AttackTime { get; }
        public float Defense { get; }
        public float Hp { get; }
    }
}
