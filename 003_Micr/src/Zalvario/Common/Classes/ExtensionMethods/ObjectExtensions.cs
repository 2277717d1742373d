using System;

namespace Zalvario.Common.Classes.ExtensionMethods
{
    public static class ObjectExtensions
    {
        /// <summary>
        /// Runs action on the item, then returns the item, so it can be changed inside an
        /// expression.
        /// </summary>
        public static T DoFirst<T>(this T item, Action<T> action)
        {
            action(item);
            return item;
        }
    }
}
