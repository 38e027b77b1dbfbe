using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Start
{
    /// <summary>
    /// What a scene file would hold: objects with the game's components, their fields set by name, arrays of
    /// widgets and data, and the game's own components wired to each other.
    /// </summary>
    public static class Kit
    {
        private const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        public static T Add<T>(string name, Transform parent = null) where T : Component
        {
            var go = new GameObject(name);
            if (parent != null) go.transform.SetParent(parent, false);
            return go.AddComponent<T>();
        }

        public static GameObject Object(string name, Transform parent = null)
        {
            var go = new GameObject(name);
            if (parent != null) go.transform.SetParent(parent, false);
            return go;
        }

        private static FieldInfo Field(Type type, string field)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(field, All | BindingFlags.DeclaredOnly);
                if (f != null) return f;
            }
            throw new MissingFieldException(type.Name, field);
        }

        public static void Set(object target, string field, object value) => Field(target.GetType(), field).SetValue(target, value);
        public static T Get<T>(object target, string field) => (T)Field(target.GetType(), field).GetValue(target);

        /// <summary>Fills an array field with <paramref name="count"/> elements: blank engine objects or new data, as a scene's list would hold.</summary>
        public static Array Array(Component owner, string field, int count, object target = null)
        {
            target ??= owner;
            FieldInfo f = Field(target.GetType(), field);
            Type element = f.FieldType.GetElementType();
            Array array = System.Array.CreateInstance(element, count);
            for (int i = 0; i < count; i++) array.SetValue(Element(element, field + i, owner), i);
            f.SetValue(target, array);
            return array;
        }

        public static object Element(Type element, string name, Component owner)
        {
            if (typeof(Object).IsAssignableFrom(element))
                return Host.Placeholder(element, name, owner);
            if (element.IsPrimitive || element.IsEnum || element == typeof(string)) return element == typeof(string) ? "" : Activator.CreateInstance(element);
            return Host.NewSerialized(element, owner);
        }

        /// <summary>An array of GameObjects that each carry a renderer (the character's models, hair, clothes).</summary>
        public static GameObject[] Models(Component owner, string field, int count)
        {
            var models = (GameObject[])Array(owner, field, count);
            foreach (GameObject m in models) m.AddComponent<SkinnedMeshRenderer>();
            return models;
        }

        /// <summary>
        /// Puts the objects that the named fields of <paramref name="holder"/> hold (all of them, through its nested data,
        /// when none is named) under a window's object, as the scene's hierarchy has them: they show only while it is open.
        /// </summary>
        public static void Into(GameObject window, object holder, params string[] fields)
        {
            for (Type t = holder.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            foreach (FieldInfo f in t.GetFields(All | BindingFlags.DeclaredOnly))
            {
                if (fields.Length > 0 ? !fields.Contains(f.Name) : f.IsStatic) continue;
                object value = f.GetValue(holder);
                foreach (object o in value is Array a ? a.Cast<object>() : new[] { value })
                    if (((o as GameObject)?.transform ?? (o as Component)?.transform) is Transform child)
                    {
                        if (child != window.transform) child.SetParent(window.transform, false);
                    }
                    else if (fields.Length == 0 && o != null && !(o is UnityEngine.Object || o is string)
                             && o.GetType() is { IsSerializable: true, IsPrimitive: false, IsEnum: false })
                        Into(window, o);
            }
        }

        /// <summary>A game data asset (ScriptableObject) with its serialized fields set by name.</summary>
        public static T Asset<T>(string name, params (string field, object value)[] fields) where T : ScriptableObject
        {
            T asset = ScriptableObject.CreateInstance<T>();
            asset.name = name;
            foreach ((string field, object value) in fields) Set(asset, field, value);
            return asset;
        }

        /// <summary>
        /// Points each still-empty field that holds one of the game's components at that component in the loaded
        /// scenes, when there is exactly one of that type (as the scene's inspector references would).
        /// </summary>
        public static void Wire()
        {
            var components = UnityEngine.Object.FindObjectsOfType<MonoBehaviour>(true).ToList();
            var byType = new Dictionary<Type, List<MonoBehaviour>>();
            foreach (MonoBehaviour c in components)
                for (Type t = c.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    if (!byType.TryGetValue(t, out var list)) byType[t] = list = new List<MonoBehaviour>();
                    list.Add(c);
                }
            foreach (MonoBehaviour c in components)
            {
                if (c.GetType().Assembly == typeof(Object).Assembly) continue;
                for (Type t = c.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(All | BindingFlags.DeclaredOnly))
                {
                    if (!typeof(MonoBehaviour).IsAssignableFrom(f.FieldType) || f.IsStatic) continue;
                    if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    if (f.GetValue(c) is Object o && o) continue;
                    if (byType.TryGetValue(f.FieldType, out var found) && found.Count == 1 && found[0] != c)
                        f.SetValue(c, found[0]);
                }
            }
        }

        /// <summary>
        /// Gives each still-empty serialized field that holds one of the game's components a new one on a child
        /// object (the HUD's panels and popups, which live under it in the scene).
        /// </summary>
        public static void AddMissing(Component owner, object target = null)
        {
            target ??= owner;
            for (Type t = target.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            foreach (FieldInfo f in t.GetFields(All | BindingFlags.DeclaredOnly))
            {
                if (f.IsStatic || !typeof(MonoBehaviour).IsAssignableFrom(f.FieldType) || f.FieldType.IsAbstract) continue;
                if (f.FieldType.Assembly == typeof(Object).Assembly) continue;
                if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                if (f.GetValue(target) is Object o && o) continue;
                f.SetValue(target, Host.Placeholder(f.FieldType, f.Name, owner));
            }
        }

        /// <summary>The components of a type in the loaded scenes, active or not.</summary>
        public static T Find<T>() where T : Object => UnityEngine.Object.FindObjectsOfType<T>(true).FirstOrDefault();
    }
}
