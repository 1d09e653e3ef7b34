/*
 * Point target that is not a battleship, identified by an Id and a Tid.
 */
using RENRINO.SteeringBehaviour.Interface;

namespace Game
{
    /// <summary>
    /// 战舰挨打目标,除了战舰的其他类型目标
    /// </summary>
    public interface IOtherReceiver : IReceiver
    {
        public int Id { get; }
        public int Tid { get; }
    }
}
