/*
 * Typed access to rows of the TD_Test1 table loaded by Tool. The static methods pass TableName to
 * Tool, which returns one cached instance per row key, and each instance property reads one column
 * of that row by index through Property. The first read of a column converts the raw JSON value to
 * the property's type and stores it back in the row, so later reads are direct. Tool.InitData must
 * have finished loading before any call.
 */
namespace ExcelTable {
    using System.Collections.Generic;
    using System;
    using UnityEngine;
    
    
    public class TD_Test1 : ExcelTable.Tool.TD {
        
        /// <summary>
        /// Must match the table's name in the loaded data, or every lookup throws.
        /// </summary>
        public static readonly string TableName = "TD_Test1";
        
        public static TD_Test1[] AllData() {
            return Tool.AllData<TD_Test1>(TableName);
        }
        
        /// <summary>
        /// A null select gives an empty array; otherwise matching rows come back in key enumeration
        /// order.
        /// </summary>
        public static TD_Test1[] SomeData(System.Func<TD_Test1, bool> select) {
            return Tool.SomeData(TableName, select);
        }
        
        public static TD_Test1 AnyData(System.Func<TD_Test1, bool> select) {
            return Tool.AnyData(TableName, select);
        }
        
        /// <summary>
        /// Throws when the table or key is missing; DataOrNull returns null instead.
        /// </summary>
        public static TD_Test1 Data(long tableKey) {
            return Tool.Data<TD_Test1>(TableName, tableKey);
        }
        
        public static TD_Test1 Data(string tableKey) {
            return Tool.Data<TD_Test1>(TableName, tableKey);
        }
        
        public static TD_Test1 DataOrNull(long tableKey) {
            return Tool.DataOrNull<TD_Test1>(TableName, tableKey);
        }
        
        public static TD_Test1 DataOrNull(string tableKey) {
            return Tool.DataOrNull<TD_Test1>(TableName, tableKey);
        }
        
        public static T Property<T>(long tableKey, long propertyIndex) {
            return Tool.Property<T>(TableName, tableKey, propertyIndex);
        }
        
        public static T Property<T>(string tableKey, long propertyIndex) {
            return Tool.Property<T>(TableName, tableKey, propertyIndex);
        }
        
        /// <summary>
        /// Key is set only by Data; on an instance made with new it is null, and every getter
        /// throws.
        /// </summary>
        public int id {
            get {
                return Property<int>(this.Key, 0);
            }
        }
        
        public string testStr {
            get {
                return Property<string>(this.Key, 1);
            }
        }
        
        public int testInt {
            get {
                return Property<int>(this.Key, 2);
            }
        }
        
        public float testFloat {
            get {
                return Property<float>(this.Key, 3);
            }
        }
        
        public string[] testStrArr {
            get {
                return Property<string[]>(this.Key, 4);
            }
        }
        
        /// <summary>
        /// After the first conversion the same array is returned on every read, so editing it
        /// changes the table for all readers.
        /// </summary>
        public int[][] testIntArr {
            get {
                return Property<int[][]>(this.Key, 5);
            }
        }
        
        public float[] testFloatArr {
            get {
                return Property<float[]>(this.Key, 6);
            }
        }
        
        public Dictionary<string, string> testDic {
            get {
                return Property<Dictionary<string, string>>(this.Key, 7);
            }
        }
        
        public Dictionary<string, int> testDic2 {
            get {
                return Property<Dictionary<string, int>>(this.Key, 8);
            }
        }
        
        public Dictionary<string, string> testDic3 {
            get {
                return Property<Dictionary<string, string>>(this.Key, 9);
            }
        }
        
        public Dictionary<string, int[]> testDic4 {
            get {
                return Property<Dictionary<string, int[]>>(this.Key, 10);
            }
        }
        
        /// <summary>
        /// Nested types like this are built in one step by Json.NET from the stored JSON object.
        /// </summary>
        public Dictionary<string, Dictionary<string, int>[]> testDic5 {
            get {
                return Property<Dictionary<string, Dictionary<string, int>[]>>(this.Key, 11);
            }
        }
    }
}
