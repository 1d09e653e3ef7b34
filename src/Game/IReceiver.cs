/*
 * Minimal point target that reports only its position and whether it has been destroyed.
 */
using RENRINO.SteeringBehaviour.Interface;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// 攻击目标中要求必须是point类型攻击目标,没有行为的目标
    /// </summary>
    public interface IReceiver
    {     
        public bool IsDestroy { get; }
        public Vector3 Position { get; }
    }
}
