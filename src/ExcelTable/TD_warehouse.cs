/*
 * Typed access to the TD_warehouse table through Tool. Static methods return rows by key, all
 * rows, or filtered rows; each instance reads id, name and five int columns, volume through
 * lvupCost at indexes 2 to 6, from the row named by its Key.
 */
namespace ExcelTable {
    using System;
    using UnityEngine;
    
    
    public class TD_warehouse : ExcelTable.Tool.TD {
        
        public static readonly string TableName = "TD_warehouse";
        
        /// <summary>
        /// Builds or reuses an instance for every row; throws if the table is not loaded.
        /// </summary>
        public static TD_warehouse[] AllData() {
            return Tool.AllData<TD_warehouse>(TableName);
        }
        
        public static TD_warehouse[] SomeData(System.Func<TD_warehouse, bool> select) {
            return Tool.SomeData(TableName, select);
        }
        
        public static TD_warehouse AnyData(System.Func<TD_warehouse, bool> select) {
            return Tool.AnyData(TableName, select);
        }
        
        /// <summary>
        /// The long key is turned into text, so 3 and "3" name the same row.
        /// </summary>
        public static TD_warehouse Data(long tableKey) {
            return Tool.Data<TD_warehouse>(TableName, tableKey);
        }
        
        public static TD_warehouse Data(string tableKey) {
            return Tool.Data<TD_warehouse>(TableName, tableKey);
        }
        
        public static TD_warehouse DataOrNull(long tableKey) {
            return Tool.DataOrNull<TD_warehouse>(TableName, tableKey);
        }
        
        public static TD_warehouse DataOrNull(string tableKey) {
            return Tool.DataOrNull<TD_warehouse>(TableName, tableKey);
        }
        
        /// <summary>
        /// Reads straight from Tool's row data by key; no instance is needed or created.
        /// </summary>
        public static T Property<T>(long tableKey, long propertyIndex) {
            return Tool.Property<T>(TableName, tableKey, propertyIndex);
        }
        
        public static T Property<T>(string tableKey, long propertyIndex) {
            return Tool.Property<T>(TableName, tableKey, propertyIndex);
        }
        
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
        
        /// <summary>
        /// Each int column converts the stored long to int on first read and saves it, so later
        /// reads of the same column skip the conversion.
        /// </summary>
        public int volume {
            get {
                return Property<int>(this.Key, 2);
            }
        }
        
        public int qualityCost {
            get {
                return Property<int>(this.Key, 3);
            }
        }
        
        public int lvUpNum {
            get {
                return Property<int>(this.Key, 4);
            }
        }
        
        public int lvupAddVolume {
            get {
                return Property<int>(this.Key, 5);
            }
        }
        
        public int lvupCost {
            get {
                return Property<int>(this.Key, 6);
            }
        }
    }
}
