// Stand-in for the UnityScript language runtime (stubs/UnityScript): Array, UnityBuiltins, UnityRuntimeServices.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

namespace UnityScript.Lang
{
    // UnityScript's dynamic, untyped array.
    public class Array : IEnumerable
    {
        private readonly List<object> items = new List<object>();

        public int length { get { return items.Count; } }

        // Appends the value and returns the new length.
        public int Push(object value)
        {
            items.Add(value);
            return items.Count;
        }

        public IEnumerator GetEnumerator() { return items.GetEnumerator(); }
    }

    public static class UnityBuiltins
    {
        // A whole number parses as with int.Parse; a decimal text such as "2.99" loses its fraction.
        public static int parseInt(string value)
        {
            if (int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i))
                return i;
            return (int)double.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture);
        }

        // Truncates toward zero.
        public static int parseInt(double value)
        {
            return (int)value;
        }

        public static float parseFloat(string value)
        {
            return float.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture);
        }
    }

    public static class UnityRuntimeServices
    {
        public static IEnumerator GetEnumerator(object value)
        {
            if (value == null)
                throw new ArgumentNullException(nameof(value));
            if (value is IEnumerable e)
                return e.GetEnumerator();
            throw new InvalidCastException(value.GetType() + " is not enumerable.");
        }

        // Writes a changed value type back into the enumerated collection; nothing to do here.
        public static void Update(IEnumerator enumerator, object newValue)
        {
        }
    }
}
