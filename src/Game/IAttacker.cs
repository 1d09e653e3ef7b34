/*
 * Read-only pose of anything that attacks, with an emit point kept separate from its position.
 */
using UnityEngine;

namespace Game
{
    public interface IAttacker
    {
        public Vector3 EmitPosition { get; }
        public Vector3 Position { get; }
        public Quaternion Rotation { get; }

    }
}
