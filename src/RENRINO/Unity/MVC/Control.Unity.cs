/*
 * Provides the base for controllers: subclasses override the protected hooks, and the nested
 * container drives them through a two-phase start, a per-frame tick and teardown. New instances
 * wait in the create set until all their OnInit promises settle. Then they get OnInitFinish and
 * move to the running set, which alone receives OnUpdate and OnDispose.
 */
using RENRINO.Core.Promise;

namespace RENRINO.Unity.MVC
{
    public partial class MVC
    {
        public class Control : IBase
        {
            protected Control() : base() { }
            protected virtual Promise OnInit() { return Promise.Resolve(); }
            protected virtual void OnInitFinish() { }
            protected virtual void OnUpdate(float dt) { }
            protected virtual void OnDispose() { }
            internal class Container : Container<Control>
            {
                /// <summary>
                /// Starts every pending OnInit at once so their async work overlaps, and calls
                /// OnInitFinish only after all have resolved, so a hook can rely on its batch
                /// siblings having finished OnInit.
                /// </summary>
                internal async override Promise Init()
                {
                    var tasks = new System.Collections.Generic.List<Promise>();
                    foreach (var kv in CreateDic)
                    {
                        tasks.Add(kv.Value.OnInit());
                    }
                    await Promise.All(tasks.ToArray());
                    foreach (var kv in CreateDic)
                    {
                        kv.Value.OnInitFinish();
                        RunningDic.Add(kv.Key, kv.Value);
                    }
                    CreateDic.Clear();
                }
                internal override void Update(float dt)
                {
                    foreach (var kv in RunningDic)
                    {
                        kv.Value.OnUpdate(dt);
                    }
                }
                internal override void Dispose()
                {
                    foreach (var kv in RunningDic)
                    {
                        kv.Value.OnDispose();
                    }
                    // Clearing the create set as well drops instances that were created but not
                    // yet initialised.
                    CreateDic.Clear();
                    RunningDic.Clear();
                }
            }
        }
    }
}
