/*
 * Typed access to the TD_audio table: static methods forward to Tool with TableName, and the id,
 * name and url properties read columns 0 to 2 of the row named by Key. Rows are cached per key, so
 * repeated Data calls return the same instance.
 */
namespace ExcelTable {
    using System;
    using UnityEngine;
    
    
    public class TD_audio : ExcelTable.Tool.TD {
        
        public static readonly string TableName = "TD_audio";
        
        public static TD_audio[] AllData() {
            return Tool.AllData<TD_audio>(TableName);
        }
        
        public static TD_audio[] SomeData(System.Func<TD_audio, bool> select) {
            return Tool.SomeData(TableName, select);
        }
        
        public static TD_audio AnyData(System.Func<TD_audio, bool> select) {
            return Tool.AnyData(TableName, select);
        }
        
        /// <summary>
        /// The key becomes its string form, so Data(7) and Data("7") return the same instance.
        /// </summary>
        public static TD_audio Data(long tableKey) {
            return Tool.Data<TD_audio>(TableName, tableKey);
        }
        
        public static TD_audio Data(string tableKey) {
            return Tool.Data<TD_audio>(TableName, tableKey);
        }
        
        /// <summary>
        /// Any exception from the lookup, not only a missing key, becomes null.
        /// </summary>
        public static TD_audio DataOrNull(long tableKey) {
            return Tool.DataOrNull<TD_audio>(TableName, tableKey);
        }
        
        public static TD_audio DataOrNull(string tableKey) {
            return Tool.DataOrNull<TD_audio>(TableName, tableKey);
        }
        
        public static T Property<T>(long tableKey, long propertyIndex) {
            return Tool.Property<T>(TableName, tableKey, propertyIndex);
        }
        
        public static T Property<T>(string tableKey, long propertyIndex) {
            return Tool.Property<T>(TableName, tableKey, propertyIndex);
        }
        
        /// <summary>
        /// The first read converts the stored number to int and saves it in the row.
        /// </summary>
        public int id {
            get {
                return Property<int>(this.Key, 0);
            }
        }
        
        public string name {
            get {
                return Property<string>(this.Key, 1);
            }
        }
        
        public string url {
            get {
                return Property<string>(this.Key, 2);
            }
        }
    }
}
