/*
 * Typed access to the TD_otherEnemy table through Tool. Static methods find rows by key or filter,
 * and each instance reads eleven columns, 0 to 10, of its row: id, name, rewardList, lifeTime,
 * moveSpeed, min and max hp, min and max scale, rotationType and img. Each getter converts its
 * cell to the declared type on first read and writes the result back into the row.
 */
namespace ExcelTable {
    using System;
    using UnityEngine;
    
    
    public class TD_otherEnemy : ExcelTable.Tool.TD {
        
        public static readonly string TableName = "TD_otherEnemy";
        
        public static TD_otherEnemy[] AllData() {
            return Tool.AllData<TD_otherEnemy>(TableName);
        }
        
        public static TD_otherEnemy[] SomeData(System.Func<TD_otherEnemy, bool> select) {
            return Tool.SomeData(TableName, select);
        }
        
        /// <summary>
        /// First matching row in key enumeration order, or null when none match or select is null.
        /// </summary>
        public static TD_otherEnemy AnyData(System.Func<TD_otherEnemy, bool> select) {
            return Tool.AnyData(TableName, select);
        }
        
        public static TD_otherEnemy Data(long tableKey) {
            return Tool.Data<TD_otherEnemy>(TableName, tableKey);
        }
        
        public static TD_otherEnemy Data(string tableKey) {
            return Tool.Data<TD_otherEnemy>(TableName, tableKey);
        }
        
        public static TD_otherEnemy DataOrNull(long tableKey) {
            return Tool.DataOrNull<TD_otherEnemy>(TableName, tableKey);
        }
        
        public static TD_otherEnemy DataOrNull(string tableKey) {
            // Swallows any exception from the lookup and returns null.
            return Tool.DataOrNull<TD_otherEnemy>(TableName, tableKey);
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
        /// The converted jagged array is cached in the row and returned to every reader, so edits
        /// to it persist.
        /// </summary>
        public int[][] rewardList {
            get {
                return Property<int[][]>(this.Key, 2);
            }
        }
        
        public float lifeTime {
            get {
                return Property<float>(this.Key, 3);
            }
        }
        
        public float moveSpeed {
            get {
                return Property<float>(this.Key, 4);
            }
        }
        
        /// <summary>
        /// minHp and maxHp are read independently; nothing here relates or orders the two values.
        /// </summary>
        public int minHp {
            get {
                return Property<int>(this.Key, 5);
            }
        }
        
        public int maxHp {
            get {
                return Property<int>(this.Key, 6);
            }
        }
        
        /// <summary>
        /// Float columns convert from the stored double, e.g. 0.8 to 0.8f.
        /// </summary>
        public float minScale {
            get {
                return Property<float>(this.Key, 7);
            }
        }
        
        public float maxScale {
            get {
                return Property<float>(this.Key, 8);
            }
        }
        
        /// <summary>
        /// Returned as a plain int; this class gives the number no further meaning.
        /// </summary>
        public int rotationType {
            get {
                return Property<int>(this.Key, 9);
            }
        }
        
        public string img {
            get {
                return Property<string>(this.Key, 10);
            }
        }
    }
}
