/*
 * Key-value store shared by a machine's states, transfers and conditions. The dictionary is
 * created on the first SetData, and reads before that return null.
 */
using System.Collections.Generic;

namespace RENRINO.Unity.Project.FSM {
    public partial class FSM {
        public sealed class Data {
            private Dictionary<string, object> FSMData { get; set; }

            public object GetData(string name) {
                if (FSMData == null) {
                    return null;
                }

                FSMData.TryGetValue(name, out object data);
                return data;
            }

            public void SetData(string name, object data) {
                if (FSMData == null) {
                    FSMData = new Dictionary<string, object>();
                }

                // Inserts the value, or overwrites it if the key already exists.
                if (FSMData.TryAdd(name, data) == false) {
                    FSMData[name] = data;
                }
            }

            public void RemoveData(string name) {
                FSMData?.Remove(name);
            }
        }
    }
}
