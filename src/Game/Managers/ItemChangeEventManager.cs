/*
 * Event dispatcher keyed by int for item changes; it turns off the base listener check.
 */
using RENRINO.Unity.Project.Event;
using RENRINO.Core.Util;

namespace Game.Managers
{
    public class ItemChangeEventManager : EventDispatcher<int>
    {
        protected override bool IsCheckHasListener { get { return false; } }
    }
}
