// Stand-in for the Boo language runtime (stubs/Boo): Boo.Lang.Hash and Boo.Lang.Runtime.RuntimeServices.
using System;
using System.Collections;
using System.Globalization;
using System.Reflection;

namespace Boo.Lang
{
    public class Hash : Hashtable
    {
    }
}

namespace Boo.Lang.Runtime
{
    public static class RuntimeServices
    {
        // Converts like a cast: assignable values pass through, then user-defined
        // op_Implicit/op_Explicit operators, then IConvertible.
        public static object Coerce(object value, Type toType)
        {
            if (value == null || toType.IsInstanceOfType(value))
                return value;
            Type fromType = value.GetType();
            MethodInfo op = FindOperator(fromType, fromType, toType) ?? FindOperator(toType, fromType, toType);
            if (op != null)
                return op.Invoke(null, new object[] { value });
            if (value is IConvertible)
                return Convert.ChangeType(value, toType, CultureInfo.InvariantCulture);
            throw new InvalidCastException("Cannot coerce " + fromType + " to " + toType + ".");
        }

        private static MethodInfo FindOperator(Type declaring, Type fromType, Type toType)
        {
            for (Type t = declaring; t != null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Public | BindingFlags.Static | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != "op_Implicit" && m.Name != "op_Explicit")
                        continue;
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length == 1 && ps[0].ParameterType.IsAssignableFrom(fromType) && toType.IsAssignableFrom(m.ReturnType))
                        return m;
                }
            }
            return null;
        }
    }
}
