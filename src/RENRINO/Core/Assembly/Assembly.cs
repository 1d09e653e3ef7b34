/*
 * Keeps one process-wide map between classes and the attributes on them, and creates objects by
 * class name. The static constructor scans every assembly already in the current AppDomain into a
 * shared AllAssemblyData. It also subscribes to AssemblyLoad, so each later load is scanned and
 * merged into the same data before OnAssemblyLoadEvent fires. The CreateInstance overloads all end
 * in the AssemblyClassLoadData form. That form picks an assembly by full name or, when none is
 * given, takes the caller's assembly.
 */
using System;
using System.Linq;
using System.Reflection;

namespace RENRINO.Core.Assembly
{
    public class Assembly
    {
        private static readonly AllAssemblyData sAllAssemblyData;

        /// <summary>
        /// Raised after a newly loaded assembly has been merged; handlers receive only that
        /// assembly's data, while AssemblyData covers every assembly scanned so far.
        /// </summary>
        public static event Action<IAssemblyData> OnAssemblyLoadEvent;

        /// <summary>
        /// Exposed through the query interface, which offers no way to add data.
        /// </summary>
        public static IAssemblyData AssemblyData => sAllAssemblyData;

        static Assembly()
        {
            sAllAssemblyData = new AllAssemblyData();

            OnAssemblyLoadEvent = null;
            
            AppDomain.CurrentDomain.AssemblyLoad += OnAssemblyLoad;

            var assemblies = AppDomain.CurrentDomain.GetAssemblies();
            var assemblyDatas = CreateAssemblyDatas(assemblies);
            sAllAssemblyData.AddAssemblyData(assemblyDatas);
        }

        private static void OnAssemblyLoad(object sender,AssemblyLoadEventArgs args)
        {
            var assemblyData = new SingleAssemblyData(args.LoadedAssembly);
            sAllAssemblyData.AddAssemblyData(assemblyData);
            OnAssemblyLoadEvent?.Invoke(assemblyData);
        }

        private static SingleAssemblyData[] CreateAssemblyDatas(params System.Reflection.Assembly[] assemblies)
        {
            var datas = new SingleAssemblyData[assemblies.Length];
            for (var i = 0; i < assemblies.Length; i++)
            {
                datas[i] = new SingleAssemblyData(assemblies[i]);
            }

            return datas;
        }
        
        /// <summary>
        /// Passes an empty assembly name, which makes the non-generic CreateInstance search the
        /// calling code's assembly.
        /// </summary>
        public static T CreateInstance<T>(string classFullName)
        {
            return CreateInstance<T>("",classFullName);
        }

        public static T CreateInstance<T>(string assemblyFullName,string classFullName) 
        {
            var data = new AssemblyClassLoadData()
            {
                assemblyFullName = assemblyFullName,
                classIdFullName = classFullName,
            };
            return CreateInstance<T>(data);
        }

        public static object CreateInstance(string assemblyFullName,string classFullName)
        {
            var data = new AssemblyClassLoadData()
            {
                assemblyFullName = assemblyFullName,
                classIdFullName = classFullName,
            };
            return CreateInstance(data);
        }

        public static T CreateInstance<T>(AssemblyClassLoadData data) 
        {
            // The cast throws InvalidCastException when the created object is not a T.
            var result = (T)CreateInstance(data);
            if (result == null)
            {
                throw new AssemblyLoadClassException(data.assemblyFullName,data.classIdFullName,typeof(T));
            }

            return result;
        }

        /// <summary>
        /// The assembly is resolved before the class name is checked, so an unknown assembly name
        /// fails before an empty class name is reported. Assembly.Load throws on its own when the
        /// name cannot be resolved.
        /// </summary>
        public static object CreateInstance(AssemblyClassLoadData data) 
        {
            // With no assembly named, the calling assembly is the one of the first frame outside
            // this class, so the overloads above do not stand in for the caller.
            var assembly = string.IsNullOrEmpty(data.assemblyFullName) ? 
                new System.Diagnostics.StackTrace().GetFrames().Select(frame => frame.GetMethod()?.DeclaringType).First(type => type != null && type != typeof(Assembly)).Assembly : 
                System.Reflection.Assembly.Load(data.assemblyFullName);
            if (assembly == null)
            {
                throw new AssemblyLoadException(data.assemblyFullName);
            }
        
            //加载程序集下的类
            var finalAssemblyStr = assembly.FullName;
        
            var classStr = data.classIdFullName;
            if(string.IsNullOrEmpty(classStr))
            {
                throw new AssemblyLoadClassNameEmptyException();
            }
            
            // Looks the class up by full name and runs its public parameterless constructor; a
            // type that is not found yields null rather than an exception.
            var result = assembly.CreateInstance(classStr);
            if (result == null) //加载类失败
            {
                throw new AssemblyLoadClassException(finalAssemblyStr,classStr);
            }
            
            return result;
        }
    }
}
