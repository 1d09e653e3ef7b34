/*
 * Holds the two containers and the public lookup, which routes a requested type to the model or
 * control container by its base class.
 */
using System;

namespace RENRINO.Unity.MVC
{
    public partial class MVC
    {
        private static Type sModelType = typeof(Model);
        private static Type sControlType = typeof(Control);
        private static Model.Container sModelContainer = new Model.Container();
        private static Control.Container sControlContainer = new Control.Container();
        public static T GetModel<T>() where T : Model, new()
        {
            return Get<T>();
        }
        public static T GetControl<T>() where T : Control, new()
        {
            return Get<T>();
        }
        /// <summary>
        /// Throws NotLaunch before Launch and NotExtendMVC for an IBase deriving from neither base.
        /// The container throws its not-found exception for a type that is unregistered or whose
        /// batch has not finished initialising.
        /// </summary>
        public static T Get<T>() where T : class, IBase
        {
            CheckLaunch();
            Type type = typeof(T);
            if (type.IsSubclassOf(sModelType))
            {
                return sModelContainer.Get(type) as T;
            }
            else if (type.IsSubclassOf(sControlType))
            {
                return sControlContainer.Get(type) as T;
            }
            else
            {
                throw new NotExtendMVC(type);
            }
        }
        private static void CheckLaunch()
        {
            if (null == sBehaviour)
            {
                throw new NotLaunch();
            }
        }
    }
}
