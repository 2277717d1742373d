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
        /// same name. Those only one type has, such as IndexLong, are skipped. Null converts to null.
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
                .Where(pair => pair[1] != null)
                .ToArray();
        }
    }
}
