/*
 * Exceptions thrown by Assembly.CreateInstance for an unresolved assembly name, an empty class
 * name, and a class that cannot be found or cannot be converted; the three-argument form also
 * names the requested type.
 */
using System;

namespace RENRINO.Core.Assembly
{
    public class AssemblyLoadException : Exception
    {
        public AssemblyLoadException(string assemblyName) : base("无法找到程序集<" + assemblyName + ">") {}
    }

    public class AssemblyLoadClassNameEmptyException : Exception
    {
        public AssemblyLoadClassNameEmptyException() : base("无法创建类名为空的类"){}
    }
    
    public class AssemblyLoadClassException : Exception
    {
        public AssemblyLoadClassException(string assemblyName,string className) : base("无法在程序集<"+assemblyName+">找到类<"+className+">"){}
        
        public AssemblyLoadClassException(string assemblyName,string className,Type type) : base($"程序集<{assemblyName}>的<{className}>无法转换为<{type}>类型"){}
    }
}
