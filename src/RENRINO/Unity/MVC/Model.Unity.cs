/*
 * Provides the base for data models, with the same two-phase start as controls but no per-frame
 * hook. Pending instances all run OnInit concurrently, then each gets OnInitFinish and becomes
 * visible to lookups.
 */
using RENRINO.Core.Promise;

namespace RENRINO.Unity.MVC
{
    public partial class MVC
    {
        public class Model : IBase
        {
            protected Model() : base() { }
            protected virtual Promise OnInit() { return Promise.Resolve(); }
            protected virtual void OnInitFinish() { }
            protected virtual void OnDispose() { }
            /// <summary>
            /// Being nested inside Model lets this container call the protected hooks.
            /// </summary>
            internal class Container : Container<Model>
            {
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
                /// <summary>
                /// Left empty because models receive no frame ticks.
                /// </summary>
                internal override void Update(float dt)
                {
                }
                /// <summary>
                /// Calls OnDispose on running models only and leaves the create set untouched.
                /// </summary>
                internal override void Dispose()
                {
                    foreach (var kv in RunningDic)
                    {
                        kv.Value.OnDispose();
                    }
                    RunningDic.Clear();
                }
            }
        }
    }
}
