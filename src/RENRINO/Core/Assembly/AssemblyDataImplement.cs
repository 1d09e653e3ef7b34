/*
 * Builds and queries two lookup maps: one from attribute type to the class types carrying it, and
 * one from class type to its attribute instances. SingleAssemblyData fills both maps from one
 * assembly's types. AllAssemblyData merges such per-assembly maps into its own, key by key. The
 * query methods only read the maps and hand back arrays copied from the queues, so callers cannot
 * change stored entries through them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace RENRINO.Core.Assembly
{
    internal class AllAssemblyData : AssemblyData
    {
        public void AddAssemblyData(params IAssemblyDictionary[] assemblyDictionaries)
        {
            foreach (var assemblyDictionary in assemblyDictionaries)
            {
                AddAssemblyData(assemblyDictionary);
            }
        }
        
        /// <summary>
        /// For a key already present, incoming entries are appended after the existing ones. For a
        /// new key, the incoming queue object itself is stored, so later merges under that key
        /// append to it too. Duplicates are kept, so merging the same data twice repeats every
        /// entry.
        /// </summary>
        public void AddAssemblyData(IAssemblyDictionary assemblyDictionary)
        {
            foreach (var attributeToKvp in assemblyDictionary.AttributeTypeToClassTypeQueueDic)
            {
                AttributeTypeToClassTypeQueueDic.TryGetValue(attributeToKvp.Key,out var result);
                if (result != null)
                {
                    foreach (var type in attributeToKvp.Value)
                    {
                        AttributeTypeToClassTypeQueueDic[attributeToKvp.Key].Enqueue(type);
                    }
                }
                else
                {
                    AttributeTypeToClassTypeQueueDic.Add(attributeToKvp.Key,attributeToKvp.Value);
                }
            }

            foreach (var classToKvp in assemblyDictionary.ClassTypeToAttributeQueueDic)
            {
                ClassTypeToAttributeQueueDic.TryGetValue(classToKvp.Key,out var result);
                if (result != null)
                {
                    foreach (var attribute in classToKvp.Value)
                    {
                        ClassTypeToAttributeQueueDic[classToKvp.Key].Enqueue(attribute);
                    }
                }
                else
                {
                    ClassTypeToAttributeQueueDic.Add(classToKvp.Key,classToKvp.Value);
                }
            }
        }
    }
    
    internal class AssemblyData : IAssemblyData, IAssemblyDictionary
    {
        public Attribute[] GetCustomAttributesFromClassType(Type classType)
        {
            ClassTypeToAttributeQueueDic.TryGetValue(classType, out var result);
            // A type with no attributes never gets a key, so it takes the empty-array branch.
            return result == null ? Array.Empty<Attribute>() : result.ToArray();
        }

        public Attribute[] GetCustomAttributesFromClassType<TClass>()
        {
            return GetCustomAttributesFromClassType(typeof(TClass));
        }

        /// <summary>
        /// Returns the first attribute in queue order that is TAttribute or derives from it, else
        /// null.
        /// </summary>
        public TAttribute GetCustomAttributeFromClassType<TAttribute>(Type classType) where TAttribute : Attribute
        {
            ClassTypeToAttributeQueueDic.TryGetValue(classType, out var result);
            if (result != null)
            {
                foreach (var attribute in result)
                {
                    if (attribute is TAttribute targetAttribute)
                    {
                        return targetAttribute;
                    }
                }
            }

            return default;
        }

        public TAttribute GetCustomAttributeFromClassType<TClass, TAttribute>() where TAttribute : Attribute
        {
            return GetCustomAttributeFromClassType<TAttribute>(typeof(TClass));
        }

        /// <summary>
        /// Keys are the attributes' exact runtime types, so asking for a base attribute type misses
        /// classes marked only with a derived one; the lookup by class type above does match
        /// derived types.
        /// </summary>
        public Type[] GetClassTypesFromCustomAttribute<TAttribute>() where TAttribute : Attribute
        {
            AttributeTypeToClassTypeQueueDic.TryGetValue(typeof(TAttribute), out var result);
            return result == null ? Type.EmptyTypes : result.ToArray();
        }

        /// <summary>
        /// A class appears once per attribute instance, so a class carrying two instances of one
        /// attribute type is listed twice under that key.
        /// </summary>
        public Dictionary<Type, Queue<Type>> AttributeTypeToClassTypeQueueDic { get; } = new Dictionary<Type, Queue<Type>>();
        public Dictionary<Type, Queue<Attribute>> ClassTypeToAttributeQueueDic { get; } = new Dictionary<Type, Queue<Attribute>>();
    }
    
    internal class SingleAssemblyData : AssemblyData
    {
        public SingleAssemblyData(System.Reflection.Assembly assembly)
        {
            // GetTypes throws ReflectionTypeLoadException if any type cannot be loaded; the types
            // that did load are still scanned.
            Type[] types;
            try
            {
                // GetTypes also returns non-public and nested types, so those are scanned as well.
                types = assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                types = e.Types.Where(type => type != null).ToArray();
            }
            foreach (var type in types)
            {
                var attributes = type.GetCustomAttributes();
                foreach (var attribute in attributes)
                {
                    // Entries for a class are created only inside this loop, so a type without
                    // attributes adds nothing to either map.
                    if (!AttributeTypeToClassTypeQueueDic.TryGetValue(attribute.GetType(), out var targetTypeQueue))
                    {
                        targetTypeQueue = new Queue<Type>();
                        AttributeTypeToClassTypeQueueDic.Add(attribute.GetType(),targetTypeQueue);
                    }

                    if (!ClassTypeToAttributeQueueDic.TryGetValue(type, out var targetAttributeQueue))
                    {
                        targetAttributeQueue = new Queue<Attribute>();
                        ClassTypeToAttributeQueueDic.Add(type,targetAttributeQueue);
                    }
                    
                    // Example: a class marked with attributes A and B adds itself to the A and B
                    // queues, and adds both instances to its own queue in the order reflection
                    // returned them.
                    targetTypeQueue.Enqueue(type);
                    targetAttributeQueue.Enqueue(attribute);
                }
            }
        }
    }
}
