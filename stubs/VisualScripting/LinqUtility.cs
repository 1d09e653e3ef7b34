// Stand-in for Unity Visual Scripting's LinqUtility.AddRange extension (package not available here).
namespace Unity.VisualScripting
{
    using System.Collections.Generic;

    public static class LinqUtility
    {
        public static void AddRange<T>(this ICollection<T> collection, IEnumerable<T> items)
        {
            foreach (var item in items) collection.Add(item);
        }
    }
}
