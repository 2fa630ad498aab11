using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Us.Mobile.CoreBase
{
    /// <summary>
    /// Runs the method of a given name that carries the given attribute, looked up among the
    /// public and private instance methods of the target's class and its base classes.
    /// </summary>
    static class HandlerInvoker
    {
        static readonly Dictionary<(Type, Type), Dictionary<string, MethodInfo>> cache = new Dictionary<(Type, Type), Dictionary<string, MethodInfo>>();

        /// <summary>
        /// A handler taking one object[] gets args as that array; any other handler gets args as
        /// its parameters. An unknown name or a wrong arg count is logged and skipped.
        /// </summary>
        public static void Invoke(object target, Type attribute, string name, object[] args)
        {
            MethodInfo method;
            if (!Handlers(target.GetType(), attribute).TryGetValue(name, out method))
            {
                Debug.LogError(target.GetType().Name + ": no handler " + name);
                return;
            }
            ParameterInfo[] parameters = method.GetParameters();
            object[] call;
            if (parameters.Length == 1 && parameters[0].ParameterType == typeof(object[]))
                call = new object[] { args };
            else if (parameters.Length == (args == null ? 0 : args.Length))
                call = args;
            else
            {
                Debug.LogError(target.GetType().Name + "." + name + ": expects " + parameters.Length + " args, got " + (args == null ? 0 : args.Length));
                return;
            }
            method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, call, null);
        }

        static Dictionary<string, MethodInfo> Handlers(Type type, Type attribute)
        {
            Dictionary<string, MethodInfo> table;
            if (cache.TryGetValue((type, attribute), out table))
                return table;
            table = new Dictionary<string, MethodInfo>();
            for (Type t = type; t != null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.IsDefined(attribute, false) && !table.ContainsKey(m.Name))
                        table[m.Name] = m;
                }
            }
            cache[(type, attribute)] = table;
            return table;
        }
    }
}
