/*
 * Loads table rows from JSON and serves them to the generated TD_ classes. InitData hands a
 * caller-supplied loader a parse callback that fills sTableValueDic with table name, row key and
 * column values; nothing can be read before that callback runs. Data caches one TD instance per
 * row in sTableClassDic, and Property reads one column, converting the raw JSON value to the
 * requested type and writing the result back into the row.
 */
namespace ExcelTable {
    using System.Collections.Generic;
    using System;
    using UnityEngine;
    
    
    public class Tool {

        /// <summary>
        /// While this is non-empty, InitData requests one merged document under this name instead
        /// of one per table.
        /// </summary>
        private static string sMergeTableName = "TD";

        private static string[] sTableNameList = new string[] {
                "TD_building",
                "TD_warehouse",
                "TD_bullet",
                "TD_battleshipEnemy",
                "TD_otherEnemy",
                "TD_audio",
                "TD_warning",
                "TD_item",
                "TD_Test1"
        };

        /// <summary>
        /// Column values start as raw Json.NET results and are replaced by converted ones as
        /// Property reads them.
        /// </summary>
        private static Dictionary<string, Dictionary<string, object[]>> sTableValueDic = new Dictionary<string, Dictionary<string, object[]>>();

        private static Dictionary<string, Dictionary<string, TD>> sTableClassDic = new Dictionary<string, Dictionary<string, TD>>();

        private static Dictionary<K, V> ParseData<K, V>(string data) {
            return ExcelTable.Tool.Parse.Json<K, V>(data);
        }
        
        /// <summary>
        /// loadCb gets a table name plus a callback it must call with that table's JSON text.
        /// </summary>
        public static void InitData(System.Action<string, System.Action<string>> loadCb) {
            // Once data is stored, later calls return at once; a call made before the first
            // callback runs asks loadCb again.
            if ((sTableValueDic.Count > 0)) {
                return;
            }
            if ((string.IsNullOrEmpty(sMergeTableName) == false)) {
                loadCb(sMergeTableName, ParseDataToDic(sMergeTableName));
                return;
            }
            foreach (string tableName in sTableNameList) {
                loadCb(tableName, ParseDataToDic(tableName));
            }
        }
        
        private static System.Action<string> ParseDataToDic(string tableName) {
            return new System.Action<string>(delegate (string data) {
                    if ((string.IsNullOrEmpty(sMergeTableName) == false)) {
                        // The merged document is keyed by table name, e.g.
                        // {"TD_item":{"1":[1,"a","b","c"]}}, and replaces the whole store.
                        sTableValueDic = ParseData<string, Dictionary<string, object[]>>(data);
                        return;
                    }
                    Dictionary<string, object[]> tableValueDic2D = ParseData<string, object[]>(data);
                    // Dictionary.Add throws if the same table is parsed twice.
                    sTableValueDic.Add(tableName, tableValueDic2D);
                    return;
                });
        }
        
        /// <summary>
        /// Indexing throws KeyNotFoundException for a table not loaded; rows come back in key
        /// enumeration order.
        /// </summary>
        internal static T[] AllData<T>(string tableName)
                where T : TD, new() {
            List<T> result = new List<T>();
            Dictionary<string, object[]> dataDic2D = sTableValueDic[tableName];
            foreach (string dataKey in dataDic2D.Keys) {
                T data = Data<T>(tableName, dataKey);
                if ((data != null)) {
                    result.Add(data);
                }
            }
            return result.ToArray();
        }
        
        internal static T[] SomeData<T>(string tableName, System.Func<T, bool> select)
                where T : TD, new() {
            // A null filter yields an empty array, not every row.
            if ((select == null)) {
                return new T[0];
            }
            List<T> result = new List<T>();
            Dictionary<string, object[]> dataDic2D = sTableValueDic[tableName];
            foreach (string dataKey in dataDic2D.Keys) {
                T data = Data<T>(tableName, dataKey);
                if (((data != null) 
                            && select(data))) {
                    result.Add(data);
                }
            }
            return result.ToArray();
        }
        
        internal static T AnyData<T>(string tableName, System.Func<T, bool> select)
                where T : TD, new() {
            // A null filter yields null; otherwise the first match wins.
            if ((select == null)) {
                return null;
            }
            Dictionary<string, object[]> dataDic2D = sTableValueDic[tableName];
            foreach (string dataKey in dataDic2D.Keys) {
                T data = Data<T>(tableName, dataKey);
                if (((data != null) 
                            && select(data))) {
                    return data;
                }
            }
            return null;
        }
        
        internal static T Data<T>(string tableName, object tableKey)
                where T : TD, new() {
            // Keys compare as strings, so long 1001 and "1001" find the same row and the same
            // instance.
            string tableKeyStr = tableKey.ToString();
            Dictionary<string, TD> dataDic;
            if ((false == sTableClassDic.TryGetValue(tableName, out dataDic))) {
                dataDic = new Dictionary<string, TD>();
                sTableClassDic.Add(tableName, dataDic);
            }
            TD data;
            // Only a cache miss checks that the row exists; a hit returns the stored instance
            // directly.
            if ((false == dataDic.TryGetValue(tableKeyStr, out data))) {
                Dictionary<string, object[]> tableValueDic2D;
                sTableValueDic.TryGetValue(tableName, out tableValueDic2D);
                if ((tableValueDic2D == null)) {
                    throw new NotTableDataException(tableName);
                }
                object[] tdSplitByPropertyIndex;
                tableValueDic2D.TryGetValue(tableKey.ToString(), out tdSplitByPropertyIndex);
                if ((tdSplitByPropertyIndex == null)) {
                    throw new NotTableDataException(tableName, tableKey.ToString());
                }
                data = new T();
                data.Key = tableKeyStr;
                dataDic.Add(tableKeyStr, data);
            }
            // as T yields null, which AllData and the filters skip, if the key was cached as
            // another TD subtype.
            return (data as T);
        }
        
        /// <summary>
        /// Any exception from Data, whatever its cause, becomes a null result.
        /// </summary>
        internal static T DataOrNull<T>(string tableName, object tableKey)
                where T : TD, new() {
            try {
                return Data<T>(tableName, tableKey);
            }
            catch (Exception ) {
                return null;
            }
        }
        
        /// <summary>
        /// Reads the row array straight from sTableValueDic without touching the instance cache.
        /// </summary>
        public static T Property<T>(string tableName, object tableKey, long propertyIndex) {
            Dictionary<string, object[]> tableValueDic2D;
            sTableValueDic.TryGetValue(tableName, out tableValueDic2D);
            if ((tableValueDic2D == null)) {
                throw new NotTableDataException(tableName);
            }
            object[] tdSplitByPropertyIndex;
            tableValueDic2D.TryGetValue(tableKey.ToString(), out tdSplitByPropertyIndex);
            if ((tdSplitByPropertyIndex == null)) {
                throw new NotTableDataException(tableName, tableKey.ToString());
            }
            if (((propertyIndex < 0) 
                        || (propertyIndex >= tdSplitByPropertyIndex.Length))) {
                throw new NotTableDataException(tableName, tableKey.ToString(), propertyIndex);
            }
            object property = tdSplitByPropertyIndex[propertyIndex];
            object value = CastProperty<T>(property);
            // A conversion yields a new object, which replaces the raw value so the next read of
            // that type skips converting: Json.NET stores a whole number as long 3, Property<int>
            // saves int 3, and the next Property<int> returns it unchanged.
            if ((value != property)) {
                tdSplitByPropertyIndex[propertyIndex] = value;
            }
            return ((T)(value));
        }
        
        /// <summary>
        /// A null cell throws when GetType is called.
        /// </summary>
        private static T CastProperty<T>(object value) {
            System.Type valueType = value.GetType();
            System.Type expectedType = typeof(T);
            if ((expectedType == valueType)) {
                return ((T)(value));
            }
            // JArray and JObject cells, from JSON arrays and objects, become the requested
            // collection type, such as int[][].
            Newtonsoft.Json.Linq.JContainer container = (value as Newtonsoft.Json.Linq.JContainer);
            if ((container != null)) {
                value = container.ToObject(expectedType);
            }
            else {
                // Scalars use Convert.ChangeType, e.g. a stored double 2.5 becomes float 2.5f.
                value = System.Convert.ChangeType(value, typeof(T));
            }
            return ((T)(value));
        }
        
        /// <summary>
        /// Private, so callers outside Tool can catch it only as Exception; its constructors cover
        /// a missing table, a missing key and a bad column index.
        /// </summary>
        private class NotTableDataException : System.Exception {
            
            public NotTableDataException(string tableName)
                    : base(string.Concat("没有表<", tableName, ">的数据")) {
            }
            
            public NotTableDataException(string tableName, string tableKey)
                    : base(string.Concat(string.Concat(string.Concat("表<", tableName, ">没有Key<"), tableKey), ">的数据")) {
            }
            
            public NotTableDataException(string tableName, string tableKey, long tablePropertyIndex)
                    : base(string.Format("无法从表<{0}>的Key<{1}>的字段<{2}>找出数据", tableName, tableKey, tablePropertyIndex)) {
            }
        }
        
        private class Parse {
            
            public static Dictionary<K, V> Null<K, V>(string data) {
                return (new Dictionary<string, Dictionary<string, object[]>>() as Dictionary<K, V>);
            }
            
            public static Dictionary<K, V> Json<K, V>(string data) {
                return Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<K, V>>(data);
            }
            
            public static Dictionary<K, V> Bin<K, V>(string data) {
                return new Dictionary<K, V>();
            }
        }
        
        /// <summary>
        /// Base for the generated row classes; Data sets Key, and generated getters pass it to
        /// Property.
        /// </summary>
        public class TD {
            
            public string Key { get;set; }
        }
    }
}
