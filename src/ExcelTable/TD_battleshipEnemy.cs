/*
 * Typed access to the TD_battleshipEnemy table through Tool. Static methods look rows up by key or
 * filter; each instance reads id, name, battleshipJson and rewardList from columns 0 to 3 of its
 * row, converting each value to its property type on first read.
 */
namespace ExcelTable {
    using System;
    using UnityEngine;
    
    
    public class TD_battleshipEnemy : ExcelTable.Tool.TD {
        
        public static readonly string TableName = "TD_battleshipEnemy";
        
        public static TD_battleshipEnemy[] AllData() {
            return Tool.AllData<TD_battleshipEnemy>(TableName);
        }
        
        public static TD_battleshipEnemy[] SomeData(System.Func<TD_battleshipEnemy, bool> select) {
            return Tool.SomeData(TableName, select);
        }
        
        /// <summary>
        /// Returns the first row in key enumeration order that select accepts, or null; a null
        /// select also gives null.
        /// </summary>
        public static TD_battleshipEnemy AnyData(System.Func<TD_battleshipEnemy, bool> select) {
            return Tool.AnyData(TableName, select);
        }
        
        public static TD_battleshipEnemy Data(long tableKey) {
            return Tool.Data<TD_battleshipEnemy>(TableName, tableKey);
        }
        
        public static TD_battleshipEnemy Data(string tableKey) {
            return Tool.Data<TD_battleshipEnemy>(TableName, tableKey);
        }
        
        public static TD_battleshipEnemy DataOrNull(long tableKey) {
            return Tool.DataOrNull<TD_battleshipEnemy>(TableName, tableKey);
        }
        
        public static TD_battleshipEnemy DataOrNull(string tableKey) {
            return Tool.DataOrNull<TD_battleshipEnemy>(TableName, tableKey);
        }
        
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
        /// Returned as plain text; this class does not parse the JSON it holds.
        /// </summary>
        public string battleshipJson {
            get {
                return Property<string>(this.Key, 2);
            }
        }
        
        /// <summary>
        /// Converted once from a JSON array into a jagged int array and cached in the row, so every
        /// read shares the same array.
        /// </summary>
        public int[][] rewardList {
            get {
                return Property<int[][]>(this.Key, 3);
            }
        }
    }
}
