using System;
using System.Collections.Generic;
using RENRINO.Core.Print;


namespace RENRINO.Core.ObjectPool
{
    public class ObjectPool
    {
        public object Pop(Type type)
        {
            object instance;
            // A queue is created on the first Pop of a type; this is what later lets Push accept
            // instances of that type.
            if (!mObjectQueueDic.TryGetValue(type, out var objectQueue))
            {
                objectQueue = new Queue<object>();//新建对应类型的队列
                mObjectQueueDic.Add(type, objectQueue);
            }

            if (objectQueue.Count == 0)
            {
                // Requires a public parameterless constructor; pooled instances come back as they
                // were pushed, without being reset.
                instance = Activator.CreateInstance(type);
            }
            else
                instance = objectQueue.Dequeue();

            return instance;
        }
        
        public object[] Pop(Type type, uint count)
        {
            var instances = new object[count];
            for (var i = 0; i < count; i++)
            {
                instances[i] = Pop(type);
            }

            return instances;
        }

        public T Pop<T>() where T : class
        {
            // If type T cannot be created, the as cast yields null.
            return Pop(typeof(T)) as T;
        }

        public T[] Pop<T>(uint count) where T : class
        {
            var instances = new T[count];
            for (var i = 0; i < count; i++)
            {
                instances[i] = Pop<T>();
            }

            return instances;
        }
        
        public void Push<T>(T value) where T : class
        {
            // Null values are ignored rather than pooled.
            if (value == null)
                return;

            var type = value.GetType();
            // Queues are keyed by the runtime type, so an instance whose type was never requested
            // through Pop is rejected and logged instead of pooled; a list or array of popped
            // instances, which overload resolution brings here, hands back its elements.
            if (!mObjectQueueDic.TryGetValue(type, out var objectQueue) && value is IEnumerable<object> values)
            {
                Push(values);
            }
            else if (objectQueue == null)
            {
                RENRINO.Core.Print.Print.Error("不能放入非Pop方法产生的实例");
            }
            else
                objectQueue.Enqueue(value);
        }
        
        public void Push<T>(IEnumerable<T> values) where T : class
        {
            foreach (var value in values)
            {
                Push(value);
            }
        }

        /// <summary>
        /// 对象队列字典 key:对象类型 value:对象队列
        /// </summary>
        private readonly Dictionary<Type, Queue<object>> mObjectQueueDic = new Dictionary<Type, Queue<object>>();
    }
}
