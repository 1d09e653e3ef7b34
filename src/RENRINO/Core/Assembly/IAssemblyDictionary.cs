/*
 * Exposes the two raw lookup maps so AllAssemblyData can merge one AssemblyData into another.
 */
using System;
using System.Collections.Generic;

namespace RENRINO.Core.Assembly
{
    public interface IAssemblyDictionary
    {
        Dictionary<Type, Queue<Type>> AttributeTypeToClassTypeQueueDic { get; }
        Dictionary<Type, Queue<Attribute>> ClassTypeToAttributeQueueDic { get; }
    }
}
