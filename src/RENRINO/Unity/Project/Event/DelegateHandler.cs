/*
 * Base for per-key listener holders, which keep their event key, can drop all listeners or one
 * target's, and tag each target by its hash code, with null as 0.
 */
namespace RENRINO.Unity.Project.Event
{
    internal abstract class DelegateHandler<TKey>
    {
        [System.Diagnostics.CodeAnalysis.SuppressMessage("CodeCracker", "CC0027:使用简写属性", Justification = "<挂起>")]
        public TKey EventKey { get; internal set; } = default;
        public abstract void Clear(object target);
        public abstract void Clear();

        protected int GetTargetFlag(object target)
        {
            return target != null ? target.GetHashCode() : 0;
        }
    }
}
