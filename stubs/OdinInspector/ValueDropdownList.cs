// Stand-in for Sirenix Odin Inspector's ValueDropdownList/ValueDropdownItem (inspector dropdown data; library not available here).
namespace Sirenix.OdinInspector
{
    using System.Collections.Generic;

    public class ValueDropdownList<T> : List<ValueDropdownItem<T>>
    {
        public void Add(string text, T value) => Add(new ValueDropdownItem<T>(text, value));
    }

    public struct ValueDropdownItem<T>
    {
        public string Text;
        public T Value;
        public ValueDropdownItem(string text, T value) { Text = text; Value = value; }
    }
}
