using System.Collections.Generic;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Data.SqlClient;
using System.Linq;

namespace Me.Micr.Company
{
    public static class CompanyModelExtensions
    {
        /// <summary>
        /// Inserts the item, or copies its values onto the row that already has its key.
        /// </summary>
        public static void MergeItem<T>(this T item, SqlConnection connection) where T : class
        {
            new[] { item }.MergeItems(connection);
        }

        /// <summary>
        /// Inserts each item, or copies its values onto the row that already has its key, in one
        /// SaveChanges on a CompanyModel over the connection: either every item is stored or none
        /// is. Items that share a key end as one row holding the last one's values. The key
        /// columns of an existing row are not copied: char columns come back space-padded, and a
        /// tracked row's key cannot change.
        /// </summary>
        public static void MergeItems<T>(this IEnumerable<T> items, SqlConnection connection) where T : class
        {
            using (var model = new CompanyModel(connection))
            {
                DbSet<T> set = model.Set<T>();
                string[] keyNames = ((IObjectContextAdapter)model).ObjectContext
                    .CreateObjectSet<T>().EntitySet.ElementType.KeyMembers
                    .Select(k => k.Name)
                    .ToArray();

                foreach (T item in items)
                {
                    // Find takes the key values in key order, which KeyMembers keeps. It also
                    // finds items added earlier in this loop.
                    T row = set.Find(keyNames.Select(k => typeof(T).GetProperty(k).GetValue(item)).ToArray());
                    if (row == null)
                    {
                        set.Add(item);
                        continue;
                    }

                    DbPropertyValues values = model.Entry(row).CurrentValues;
                    foreach (string name in values.PropertyNames.Except(keyNames))
                    {
                        values[name] = typeof(T).GetProperty(name).GetValue(item);
                    }
                }

                model.SaveChanges();
            }
        }
    }
}
