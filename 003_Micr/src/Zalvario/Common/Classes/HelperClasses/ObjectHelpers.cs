using System;
using System.ComponentModel.DataAnnotations.Schema;
using System.Reflection;

namespace Zalvario.Common.Classes.HelperClasses
{
    /// <summary>
    /// Reads the table and column names that the mapping attributes give an entity, so hand-written
    /// SQL names the same objects that Entity Framework does.
    /// </summary>
    public static class ObjectHelpers
    {
        /// <summary>
        /// The name from the class's [Table] attribute, or the class name when it has none. The name
        /// comes back without brackets or schema.
        /// </summary>
        public static string GetClassTableName<T>()
        {
            TableAttribute table = typeof(T).GetCustomAttribute<TableAttribute>(false);
            return table?.Name ?? typeof(T).Name;
        }

        /// <summary>
        /// The name from the property's [Column] attribute, or the property name when it has none or
        /// the attribute gives no name. A property the class lacks throws, rather than letting a
        /// misspelt name reach the SQL.
        /// </summary>
        public static string GetClassColumnName<T>(string propertyName)
        {
            PropertyInfo property = typeof(T).GetProperty(propertyName);
            if (property == null)
                throw new ArgumentException("Type " + typeof(T).Name + " has no property '" + propertyName + "'", nameof(propertyName));

            return property.GetCustomAttribute<ColumnAttribute>()?.Name ?? property.Name;
        }
    }
}
