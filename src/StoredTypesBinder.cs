/*
 * Limits what a BinaryFormatter read can create to an allow-list of types. BindToType resolves the
 * stored names, letting FindAssembly map only to the core library or to OwnAssemblies. IsAllowed
 * then checks the type, walking into array element types and generic arguments. Any name that
 * fails either step throws, so the read stops and never binds an unknown type.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;

namespace EvroTra
{
    /// <summary>
    /// Binder for the BinaryFormatter that reads saved files, library files and bytes stored in a model: it binds the
    /// plug-in's own types, RhinoCommon's, plain framework values and List/Dictionary/KeyValuePair over them, and
    /// stops the read with a SerializationException at any other type.
    /// </summary>
    public sealed class StoredTypesBinder : SerializationBinder
    {
        /// <summary>
        /// Every type from the plug-in's assembly or RhinoCommon's is allowed, whatever its kind.
        /// </summary>
        private static readonly Assembly[] OwnAssemblies = { typeof(StoredTypesBinder).Assembly, typeof(Rhino.Geometry.Curve).Assembly };

        private static readonly Type[] PlainTypes = { typeof(string), typeof(object), typeof(Guid) };

        /// <summary>
        /// The comparer definitions are taken from the running framework, since a stored Dictionary
        /// carries its comparer.
        /// </summary>
        private static readonly Type[] GenericTypes =
        {
            typeof(List<>), typeof(Dictionary<,>), typeof(KeyValuePair<,>),
            EqualityComparer<string>.Default.GetType().GetGenericTypeDefinition(),
            EqualityComparer<object>.Default.GetType().GetGenericTypeDefinition(),
            EqualityComparer<DayOfWeek>.Default.GetType().GetGenericTypeDefinition()
        };

        public override Type BindToType(string assemblyName, string typeName)
        {
            // With throwOnError false, an unresolved name comes back as null, which the next line
            // turns into the exception.
            Type type = Type.GetType(typeName + ", " + assemblyName, FindAssembly, null, false);
            if (type == null || !IsAllowed(type))
                throw new SerializationException("Type not allowed in stored data: " + typeName + ", " + assemblyName);
            return type;
        }

        private static Assembly FindAssembly(AssemblyName name)
        {
            if (name.Name == typeof(object).Assembly.GetName().Name)
                return typeof(object).Assembly;
            return Array.Find(OwnAssemblies, assembly => assembly.GetName().Name == name.Name);
        }

        private static bool IsAllowed(Type type)
        {
            if (type.IsArray)
                return IsAllowed(type.GetElementType());
            if (Array.IndexOf(OwnAssemblies, type.Assembly) >= 0 || type.IsPrimitive || type.IsEnum || Array.IndexOf(PlainTypes, type) >= 0)
                return true;
            // Example: Dictionary<string, List<Guid>> passes because every argument passes in
            // turn; List<T> fails when T comes from any other assembly.
            return type.IsGenericType && Array.IndexOf(GenericTypes, type.GetGenericTypeDefinition()) >= 0
                && Array.TrueForAll(type.GetGenericArguments(), IsAllowed);
        }
    }
}
