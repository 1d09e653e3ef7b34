/*
 * Binds a plain steering behaviour to the MonoKinematic on the same object. Awake creates the
 * behaviour and assigns the character, which registers it; Update hands off to DoUpdate, and
 * OnDestroy detaches it. Subclasses fill in DoAwake, DoUpdate and DoDestroy.
 */
using RENRINO.SteeringBehaviour.Interface;
using RENRINO.SteeringBehaviour.SteeringBehaviour.Mono;
using System.Numerics;
using UnityEngine;

namespace RENRINO.SteeringBehaviour.Mono
{
    /// <summary>
    /// Makes sure GetComponent in Awake finds a MonoKinematic.
    /// </summary>
    [RequireComponent(typeof(MonoKinematic))]
    public class MonoSteerBehaviour<TBehaviour> : MonoBehaviour where TBehaviour : class, IBehaviour, new()
    {
        private MonoKinematic Kinematic { get; set; }

        protected virtual TBehaviour Behaviour { get; set; }

        private void Awake()
        {
            Kinematic = GetComponent<MonoKinematic>();
            Behaviour = new TBehaviour();
            // Character is built with MonoKinematic itself, so this works whichever Awake runs
            // first. The setter registers the behaviour with that character.
            Behaviour.Character = Kinematic.Character;
            DoAwake();
        }

        protected virtual void DoAwake()
        {

        }

        private void Update()
        {
            // Skips updates once OnDestroy has cleared the behaviour.
            if (Behaviour != null)
            {
                DoUpdate();
            }
        }

        protected virtual void DoUpdate()
        {
        }

        private void OnDestroy()
        {
            // Runs before the behaviour is released, so subclasses can still reach it.
            DoDestroy();
            Behaviour.Character = null;
            Behaviour = null;
            Kinematic = null;
        }

        protected virtual void DoDestroy()
        {

        }
    }
}
