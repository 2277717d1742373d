using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using System.Reflection;

namespace Me.Micr.Company
{
    /// <summary>
    /// Copies the shared columns between a pending audit log entity and its history twin, for their
    /// explicit conversions.
    /// </summary>
    internal static class SharedColumns
    {
        /// <summary>
        /// A new TTarget holding the source's value of every property that both types have with the
        /// same name and type, with a public getter and setter on each side. [NotMapped] properties
        /// are skipped, and so are those only one type has (such as IndexLong) or that cannot be set
        /// (such as DexRowID). Null converts to null.
        /// </summary>
        public static TTarget Copy<TSource, TTarget>(TSource source)
            where TSource : class
            where TTarget : class, new()
        {
            if (source == null)
                return null;

            var target = new TTarget();
            foreach (PropertyInfo[] pair in Pairs<TSource, TTarget>.Properties)
            {
                pair[1].SetValue(target, pair[0].GetValue(source));
            }

            return target;
        }

        /// <summary>
        /// The properties copied from TSource to TTarget, as { source, target } pairs, found once per
        /// pair of types.
        /// </summary>
        private static class Pairs<TSource, TTarget>
        {
            public static readonly PropertyInfo[][] Properties = typeof(TSource).GetProperties()
                .Select(p => new[] { p, typeof(TTarget).GetProperty(p.Name) })
                .Where(pair => pair[1] != null && pair[1].PropertyType == pair[0].PropertyType && pair.All(IsPlainReadWrite))
                .ToArray();

            private static bool IsPlainReadWrite(PropertyInfo property)
            {
                return property.GetGetMethod() != null
                    && property.GetSetMethod() != null
                    && property.GetIndexParameters().Length == 0
                    && !property.IsDefined(typeof(NotMappedAttribute));
            }
        }
    }
}
