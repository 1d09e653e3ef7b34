/*
 * Typed access to the TD_item table through Tool. Static methods fetch a row by long or string
 * key, every row, or rows matching a filter; each instance reads id, name, des and icon from
 * columns 0 to 3 of its row.
 */
namespace ExcelTable {
    using System;
    using UnityEngine;
    
    
    public class TD_item : ExcelTable.Tool.TD {
        
        public static readonly string TableName = "TD_item";
        
        public static TD_item[] AllData() {
            return Tool.AllData<TD_item>(TableName);
        }
        
        /// <summary>
        /// select runs once per row; rows come back in key enumeration order.
        /// </summary>
        public static TD_item[] SomeData(System.Func<TD_item, bool> select) {
            return Tool.SomeData(TableName, select);
        }
        
        public static TD_item AnyData(System.Func<TD_item, bool> select) {
            return Tool.AnyData(TableName, select);
        }
        
        public static TD_item Data(long tableKey) {
            return Tool.Data<TD_item>(TableName, tableKey);
        }
        
        /// <summary>
        /// Throws if the table is not loaded or has no row with this key.
        /// </summary>
        public static TD_item Data(string tableKey) {
            return Tool.Data<TD_item>(TableName, tableKey);
        }
        
        public static TD_item DataOrNull(long tableKey) {
            return Tool.DataOrNull<TD_item>(TableName, tableKey);
        }
        
        public static TD_item DataOrNull(string tableKey) {
            return Tool.DataOrNull<TD_item>(TableName, tableKey);
        }
        
        public static T Property<T>(long tableKey, long propertyIndex) {
            return Tool.Property<T>(TableName, tableKey, propertyIndex);
        }
        
        public static T Property<T>(string tableKey, long propertyIndex) {
            return Tool.Property<T>(TableName, tableKey, propertyIndex);
        }
        
        /// <summary>
        /// Converted to int on first read and saved back, so later reads skip conversion.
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
        
        /// <summary>
        /// Text columns need no conversion when the stored value is already a string.
        /// </summary>
        public string des {
            get {
                return Property<string>(this.Key, 2);
            }
        }
        
        public string icon {
            get {
                return Property<string>(this.Key, 3);
            }
        }
    }
}
