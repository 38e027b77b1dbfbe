using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;

namespace MyScripts.GameDesign.GameLogic
{
    /// <summary>
    /// Lets a save file, or the world a room's host sends, name only the types that SaveDataPlayer and SaveDataWorld
    /// are made of: any other type in the bytes stops the reading, as a corrupted file does.
    /// </summary>
    public sealed class SaveDataBinder : SerializationBinder
    {
        private static HashSet<Type> _savedTypes;

        public override Type BindToType(string assemblyName, string typeName)
        {
            _savedTypes ??= TypesHeldBy(typeof(SaveDataPlayer), typeof(SaveDataWorld));

            Type type = Type.GetType(typeName + ", " + assemblyName);
            if (type == null || !_savedTypes.Contains(type))
                throw new SerializationException("ERROR: a save holds no type " + typeName);

            return type;
        }

        // The saves' own classes, the types of their fields, and the elements of their lists and arrays
        private static HashSet<Type> TypesHeldBy(params Type[] roots)
        {
            var types = new HashSet<Type>();
            var toVisit = new Stack<Type>(roots);

            while (toVisit.Count > 0)
            {
                Type type = toVisit.Pop();
                if (!types.Add(type)) continue;

                if (type.IsArray) toVisit.Push(type.GetElementType());
                if (type.IsGenericType)
                    foreach (Type argument in type.GetGenericArguments()) toVisit.Push(argument);
                if (type.Assembly != typeof(SaveDataWorld).Assembly) continue;

                for (Type t = type; t != null; t = t.BaseType)
                    foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (!field.IsNotSerialized) toVisit.Push(field.FieldType);
            }

            return types;
        }
    }
}
