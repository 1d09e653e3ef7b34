/*
 * Typed access to the TD_bullet table through Tool. Static methods find rows by key or filter, and
 * each instance reads eight columns, 0 to 7, of the row its Key names: id and bullletType as int,
 * name and prefab as text, and four float values.
 */
namespace ExcelTable {
    using System;
    using UnityEngine;
    
    
    public class TD_bullet : ExcelTable.Tool.TD {
        
        public static readonly string TableName = "TD_bullet";
        
        public static TD_bullet[] AllData() {
            return Tool.AllData<TD_bullet>(TableName);
        }
        
        /// <summary>
        /// Filters every row of the table; a null select returns an empty array.
        /// </summary>
        public static TD_bullet[] SomeData(System.Func<TD_bullet, bool> select) {
            return Tool.SomeData(TableName, select);
        }
        
        public static TD_bullet AnyData(System.Func<TD_bullet, bool> select) {
            return Tool.AnyData(TableName, select);
        }
        
        public static TD_bullet Data(long tableKey) {
            return Tool.Data<TD_bullet>(TableName, tableKey);
        }
        
        public static TD_bullet Data(string tableKey) {
            return Tool.Data<TD_bullet>(TableName, tableKey);
        }
        
        public static TD_bullet DataOrNull(long tableKey) {
            return Tool.DataOrNull<TD_bullet>(TableName, tableKey);
        }
        
        public static TD_bullet DataOrNull(string tableKey) {
            return Tool.DataOrNull<TD_bullet>(TableName, tableKey);
        }
        
        /// <summary>
        /// propertyIndex must be between 0 and the row length minus one, or Tool throws.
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
        
        public int bullletType {
            get {
                return Property<int>(this.Key, 2);
            }
        }
        
        public string prefab {
            get {
                return Property<string>(this.Key, 3);
            }
        }
        
        /// <summary>
        /// A stored decimal, which Json.NET keeps as double, is changed to float on first read,
        /// e.g. 2.5 to 2.5f, and saved in the row.
        /// </summary>
        public float moveSpeed {
            get {
                return Property<float>(this.Key, 4);
            }
        }
        
        public float rotationSpeed {
            get {
                return Property<float>(this.Key, 5);
            }
        }
        
        public float lifeTime {
            get {
                return Property<float>(this.Key, 6);
            }
        }
        
        /// <summary>
        /// Returned as stored after the float conversion; this class applies no further arithmetic
        /// to it.
        /// </summary>
        public float hitSqrRange {
            get {
                return Property<float>(this.Key, 7);
            }
        }
    }
}
