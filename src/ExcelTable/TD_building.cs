/*
 * Typed accessor for the TD_building table: the static members forward to the generic Tool helpers
 * with the table name, and each instance property reads one column of the row selected by the
 * inherited Key through Property<T> with a fixed column index. Nothing is cached here, so each
 * property read calls Tool.Property again. The table text must already have been handed to Tool,
 * which ExcelTableManager.Load does, before these lookups can return data.
 */
using ExcelTable;

namespace ExcelTable
{
    public class TD_building : Tool.TD
    {
        /// <summary>
        /// Table name passed to every Tool call; it matches the class name.
        /// </summary>
        public static readonly string TableName = "TD_building";
        public static TD_building[] AllData() => Tool.AllData<TD_building>(TableName);
        public static TD_building[] SomeData(System.Func<TD_building, bool> select) => Tool.SomeData(TableName, select);
        public static TD_building AnyData(System.Func<TD_building, bool> select) => Tool.AnyData(TableName, select);
        public static TD_building Data(long tableKey) => Tool.Data<TD_building>(TableName, tableKey);
        public static TD_building Data(string tableKey) => Tool.Data<TD_building>(TableName, tableKey);
        public static TD_building DataOrNull(long tableKey) => Tool.DataOrNull<TD_building>(TableName, tableKey);
        public static TD_building DataOrNull(string tableKey) => Tool.DataOrNull<TD_building>(TableName, tableKey);
        /// <summary>
        /// The caller picks the generic type; each column property below fixes that type together
        /// with the column index.
        /// </summary>
        public static T Property<T>(long tableKey, long propertyIndex) => Tool.Property<T>(TableName, tableKey, propertyIndex);
        public static T Property<T>(string tableKey, long propertyIndex) => Tool.Property<T>(TableName, tableKey, propertyIndex);
        /// <summary>
        /// Column indices run 0 through 23 in declaration order, and the index, not the property
        /// name, selects the column, so reordering the table's columns means renumbering these.
        /// </summary>
        public int id => Property<int>(Key, 0);
        public string name => Property<string>(Key, 1);
        public int type => Property<int>(Key, 2);
        public int sort => Property<int>(Key, 3);
        public string desc => Property<string>(Key, 4);
        /// <summary>
        /// size is read as one int array, while specialOffsetGridPos is a nested array holding one
        /// int array per entry.
        /// </summary>
        public int[] size => Property<int[]>(Key, 5);
        public int[][] specialOffsetGridPos => Property<int[][]>(Key, 6);
        public string prefab => Property<string>(Key, 7);
        public string icon => Property<string>(Key, 8);
        public int cost => Property<int>(Key, 9);
        public int power => Property<int>(Key, 10);
        public int wight => Property<int>(Key, 11);
        public float rotationSpeed => Property<float>(Key, 12);
        public int att => Property<int>(Key, 13);
        public float attSpeed => Property<float>(Key, 14);
        public float affirmAngle => Property<float>(Key, 15);
        public float attPosY => Property<float>(Key, 16);
        public int def => Property<int>(Key, 17);
        public int defRange => Property<int>(Key, 18);
        public int impetus => Property<int>(Key, 19);
        public int hp => Property<int>(Key, 20);
        public int bulletId => Property<int>(Key, 21);
        public int locationType => Property<int>(Key, 22);
        public int warnningId => Property<int>(Key, 23);
    }
}
