/*
 * Limits which types a binary deserializer may create. The constructor gathers assemblies from the
 * expected type and, recursively, from its generic arguments. BindToType resolves each incoming
 * name and throws a SerializationException unless isAllowed accepts the type.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;

namespace LanriTo
{
    //lets the binary formatter make only the types of the expected type's assemblies (its own and its type arguments'), and the plain values and generic collections that hold them
    public sealed class AllowedTypesBinder : SerializationBinder
    {
        private readonly List<Assembly> assemblies = new List<Assembly>();

        public AllowedTypesBinder(Type expected)
        {
            assemblies.Add(expected.Assembly);
            foreach (Type argument in expected.GetGenericArguments())
            {
                // the recursion also reaches nested arguments: Dictionary<string, List<Move>> adds
                // the assemblies of Dictionary, string, List and Move. Duplicates do no harm
                // because the list is only read through Contains.
                assemblies.AddRange(new AllowedTypesBinder(argument).assemblies);
            }
        }
        public override Type BindToType(string assemblyName, string typeName)
        {
            Type type = Type.GetType(typeName + ", " + assemblyName);
            if (type == null || !isAllowed(type))
            {
                throw new SerializationException("type not allowed: " + typeName);
            }
            return type;
        }
        private bool isAllowed(Type type)
        {
            if (type.IsArray)
            {
                return isAllowed(type.GetElementType());
            }
            // every generic argument must pass before the type itself is checked, so List<Foo> is
            // refused when Foo's assembly is not listed, even though List's namespace passes.
            foreach (Type argument in type.GetGenericArguments())
            {
                if (!isAllowed(argument))
                {
                    return false;
                }
            }
            // enums, primitives and string pass from any assembly.
            return assemblies.Contains(type.Assembly) || type.IsPrimitive || type.IsEnum || type == typeof(string) || type.Namespace == "System.Collections.Generic";
        }
    }
}
