/*
 * Typed access to the TD_warning table through Tool. Static methods look up rows by key or filter;
 * each instance reads id, type and content from columns 0 to 2 of the row named by its Key.
 */
namespace ExcelTable {
    using System;
    using UnityEngine;
    
    
    public class TD_warning : ExcelTable.Tool.TD {
        
        public static readonly string TableName = "TD_warning";
        
        public static TD_warning[] AllData() {
            return Tool.AllData<TD_warning>(TableName);
        }
        
        public static TD_warning[] SomeData(System.Func<TD_warning, bool> select) {
            return Tool.SomeData(TableName, select);
        }
        
        /// <summary>
        /// A null select returns null; otherwise the first match in key enumeration order.
        /// </summary>
        public static TD_warning AnyData(System.Func<TD_warning, bool> select) {
            return Tool.AnyData(TableName, select);
        }
        
        public static TD_warning Data(long tableKey) {
            return Tool.Data<TD_warning>(TableName, tableKey);
        }
        
        public static TD_warning Data(string tableKey) {
            return Tool.Data<TD_warning>(TableName, tableKey);
        }
        
        /// <summary>
        /// Returns null instead of throwing when the table or key is missing.
        /// </summary>
        public static TD_warning DataOrNull(long tableKey) {
            return Tool.DataOrNull<TD_warning>(TableName, tableKey);
        }
        
        public static TD_warning DataOrNull(string tableKey) {
            return Tool.DataOrNull<TD_warning>(TableName, tableKey);
        }
        
        public static T Property<T>(long tableKey, long propertyIndex) {
            return Tool.Property<T>(TableName, tableKey, propertyIndex);
        }
        
        public static T Property<T>(string tableKey, long propertyIndex) {
            return Tool.Property<T>(TableName, tableKey, propertyIndex);
        }
        
        /// <summary>
        /// A null Key, as on an instance made with new, makes this getter throw.
        /// </summary>
        public int id {
            get {
                return Property<int>(this.Key, 0);
            }
        }
        
        /// <summary>
        /// Converted from the stored long to int on first read and cached in the row.
        /// </summary>
        public int type {
            get {
                return Property<int>(this.Key, 1);
            }
        }
        
        public string content {
            get {
                return Property<string>(this.Key, 2);
            }
        }
    }
}
