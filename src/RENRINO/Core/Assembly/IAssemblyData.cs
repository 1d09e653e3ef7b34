/*
 * Read-only queries over the attribute maps, published as Assembly.AssemblyData and passed to
 * OnAssemblyLoadEvent handlers; missing entries give empty arrays or null, not exceptions.
 */
using System;

namespace RENRINO.Core.Assembly
{
    public interface IAssemblyData
    {
        Attribute[] GetCustomAttributesFromClassType(Type classType);
        
        Attribute[] GetCustomAttributesFromClassType<TClass>();

        TAttribute GetCustomAttributeFromClassType<TAttribute>(Type classType) where TAttribute : Attribute;

        TAttribute GetCustomAttributeFromClassType<TClass, TAttribute>() where TAttribute : Attribute;
        
        Type[] GetClassTypesFromCustomAttribute<TAttribute>() where TAttribute : Attribute;
    }
}
