// Stand-in for the engine's scene/prefab deserialisation and Object.Instantiate's copy (Unity
// engine): scene and prefab content is not written, so serialized references get blank
// placeholders; Instantiate copies an object tree and its components' serialized values.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Content
    {
        private const BindingFlags k_DeclaredInstance = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        private const int k_MaxFillDepth = 12;
        private const int k_MaxCopyDepth = 8;

        private static readonly Assembly s_EngineAssembly = typeof(Object).Assembly;
        private static readonly Dictionary<string, Type> s_GameTypes = new Dictionary<string, Type>();
        private static int s_FillDepth;

        // ---- which fields are serialized ----

        private static bool IsEngineType(Type type)
        {
            return type.Assembly == s_EngineAssembly;
        }

        /// <summary>Unity's rule for a script field: public or [SerializeField], not static, const, readonly or [NonSerialized].</summary>
        private static bool IsSerializedField(FieldInfo field)
        {
            if (field.IsStatic || field.IsLiteral || field.IsInitOnly || field.IsNotSerialized)
            {
                return false;
            }
            return field.IsPublic || field.IsDefined(typeof(SerializeField), true);
        }

        /// <summary>Whether Unity serializes a field of this type.</summary>
        private static bool IsSerializableType(Type type)
        {
            // Every value type passes here, so structs without [Serializable] and nullable types
            // count as serialized. Unity serializes a custom struct only when it is marked
            // [Serializable], and it does not serialize nullable types.
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || type.IsValueType)
            {
                return true;
            }
            if (typeof(Object).IsAssignableFrom(type))
            {
                return true;
            }
            if (typeof(Delegate).IsAssignableFrom(type) || type.IsInterface || type.IsAbstract)
            {
                return false;
            }
            if (type.IsArray)
            {
                return type.GetArrayRank() == 1 && IsSerializableElement(type.GetElementType());
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                return IsSerializableElement(type.GetGenericArguments()[0]);
            }
            if (type.IsGenericType)
            {
                return false;
            }
            return type.IsSerializable || IsEngineType(type);
        }

        private static bool IsSerializableElement(Type type)
        {
            return !type.IsArray && !(type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) && IsSerializableType(type);
        }

        private static bool IsDelegateLike(Type type)
        {
            if (typeof(Delegate).IsAssignableFrom(type))
            {
                return true;
            }
            if (type.IsArray)
            {
                return IsDelegateLike(type.GetElementType());
            }
            if (type.IsGenericType)
            {
                foreach (Type argument in type.GetGenericArguments())
                {
                    if (IsDelegateLike(argument))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        // ---- placeholders ----

        /// <summary>
        /// Gives each null serialized reference of a game component a blank placeholder: a child
        /// object carrying the component (filled the same way), or a blank asset named after the
        /// field. Where the same game type already stands above, that one is referenced instead.
        /// Null strings, arrays and lists become empty, as deserialised content has them.
        /// </summary>
        internal static void FillPlaceholders(Component component)
        {
            if (IsEngineType(component.GetType()) || s_FillDepth >= k_MaxFillDepth)
            {
                return;
            }
            s_FillDepth++;
            try
            {
                FillFields(component, component.GetType(), component.m_GameObject, 0);
            }
            finally
            {
                s_FillDepth--;
            }
        }

        private static void FillFields(object target, Type type, GameObject host, int depth)
        {
            for (Type t = type; t != null && !IsEngineType(t) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(k_DeclaredInstance))
                {
                    if (!IsSerializedField(field) || !IsSerializableType(field.FieldType))
                    {
                        continue;
                    }
                    Type fieldType = field.FieldType;
                    object current = field.GetValue(target);
                    if (typeof(Object).IsAssignableFrom(fieldType))
                    {
                        if (current == null)
                        {
                            // Unity loads a reference field left empty in the scene or prefab as
                            // null, but here a null Object field gets a placeholder. A
                            // Component-typed field of a game type first reuses a component of
                            // that type found on the host or on an object above it.
                            Object placeholder = MakePlaceholder(host, field.Name, fieldType);
                            if (!ReferenceEquals(placeholder, null))
                            {
                                field.SetValue(target, placeholder);
                            }
                        }
                    }
                    else if (fieldType == typeof(string))
                    {
                        if (current == null)
                        {
                            field.SetValue(target, string.Empty);
                        }
                    }
                    else if (fieldType.IsArray)
                    {
                        if (current == null)
                        {
                            field.SetValue(target, Array.CreateInstance(fieldType.GetElementType(), 0));
                        }
                    }
                    else if (fieldType.IsGenericType)
                    {
                        if (current == null)
                        {
                            field.SetValue(target, Activator.CreateInstance(fieldType));
                        }
                    }
                    else if (fieldType.IsClass && depth < k_MaxCopyDepth)
                    {
                        if (current == null && fieldType.GetConstructor(Type.EmptyTypes) != null)
                        {
                            current = Activator.CreateInstance(fieldType);
                            field.SetValue(target, current);
                        }
                        if (current != null && !IsEngineType(current.GetType()))
                        {
                            FillFields(current, current.GetType(), host, depth + 1);
                        }
                    }
                }
            }
        }

        private static Object MakePlaceholder(GameObject host, string fieldName, Type fieldType)
        {
            if (fieldType == typeof(GameObject))
            {
                return NewContentChild(host, fieldName);
            }
            if (typeof(Transform).IsAssignableFrom(fieldType))
            {
                return NewContentChild(host, fieldName).m_Transform;
            }
            if (typeof(Component).IsAssignableFrom(fieldType))
            {
                if (!IsEngineType(fieldType))
                {
                    for (Transform t = host.m_Transform; t != null; t = t.m_Parent)
                    {
                        Component above = StandInEngine.FindComponent(t.m_GameObject, fieldType);
                        if (above != null)
                        {
                            return above;
                        }
                    }
                }
                if (fieldType.IsAbstract || fieldType.ContainsGenericParameters || s_FillDepth >= k_MaxFillDepth)
                {
                    return null;
                }
                GameObject child = NewContentChild(host, fieldName);
                return StandInEngine.AddComponent(child, fieldType, true);
            }
            if (fieldType.IsAbstract || fieldType.ContainsGenericParameters)
            {
                return null;
            }
            ConstructorInfo constructor = fieldType.GetConstructor(Type.EmptyTypes);
            if (constructor == null)
            {
                return null;
            }
            Object asset = (Object)constructor.Invoke(null);
            asset.name = fieldName;
            return asset;
        }

        private static GameObject NewContentChild(GameObject parent, string name)
        {
            GameObject child = new GameObject(name, true, false);
            child.m_Transform.m_Parent = parent.m_Transform;
            parent.m_Transform.m_Children.Add(child.m_Transform);
            return child;
        }

        // ---- prefabs kept by Resources and asset bundles ----

        /// <summary>
        /// A prefab asset (never alive): content whose root carries the game's MonoBehaviour named
        /// like the asset where the game has one, else a blank object.
        /// </summary>
        internal static GameObject MakePrefab(string name)
        {
            GameObject prefab = new GameObject(name, true, true);
            prefab.m_IsAsset = true;
            Type rootType = FindGameComponentType(name);
            if (rootType != null)
            {
                StandInEngine.AddComponent(prefab, rootType, true);
            }
            return prefab;
        }

        /// <summary>A component class of the game (outside the stand-ins) by its name, or null.</summary>
        internal static Type FindGameComponentType(string name)
        {
            Type found;
            if (s_GameTypes.TryGetValue(name, out found))
            {
                return found;
            }
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                string assemblyName = assembly.GetName().Name;
                if (assembly == s_EngineAssembly || assembly.IsDynamic || assemblyName.StartsWith("System", StringComparison.Ordinal)
                    || assemblyName.StartsWith("Microsoft", StringComparison.Ordinal) || assemblyName == "mscorlib" || assemblyName == "netstandard")
                {
                    continue;
                }
                Type type = assembly.GetType(name, false);
                if (type != null && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && !type.ContainsGenericParameters)
                {
                    found = type;
                    break;
                }
            }
            if (found != null)
            {
                s_GameTypes[name] = found;
            }
            return found;
        }

        // ---- Instantiate ----

        /// <summary>Copies the object tree (objects, transforms, components created blank); map gets original -> copy.</summary>
        internal static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name, source.m_IsContent, true, source.m_Transform is RectTransform);
            copy.m_ActiveSelf = source.m_ActiveSelf;
            copy.tag = source.tag;
            copy.layer = source.layer;
            map[source] = copy;
            map[source.m_Transform] = copy.m_Transform;
            copy.m_Transform.CopyLocalFrom(source.m_Transform);
            foreach (Component c in source.m_Components)
            {
                if (c is Transform || c.m_Destroyed)
                {
                    continue;
                }
                Component component = (Component)Activator.CreateInstance(c.GetType(), true);
                component.m_GameObject = copy;
                copy.m_Components.Add(component);
                map[c] = component;
            }
            foreach (Transform child in source.m_Transform.m_Children)
            {
                GameObject childCopy = CopyTree(child.m_GameObject, map);
                childCopy.m_Held = false;
                childCopy.m_Transform.m_Parent = copy.m_Transform;
                copy.m_Transform.m_Children.Add(childCopy.m_Transform);
            }
            return copy;
        }

        /// <summary>
        /// Copies each component's values into its copy: the script's serialized fields (the
        /// rest keep what the constructor gave, as in Unity), every field of an engine component;
        /// references into the copied tree point at the copies.
        /// </summary>
        internal static void CopyFields(Dictionary<Object, Object> map)
        {
            foreach (KeyValuePair<Object, Object> pair in new List<KeyValuePair<Object, Object>>(map))
            {
                Component source = pair.Key as Component;
                if (source == null || source is Transform)
                {
                    continue;
                }
                Component copy = (Component)pair.Value;
                Behaviour behaviour = source as Behaviour;
                if (behaviour != null)
                {
                    ((Behaviour)copy).m_Enabled = behaviour.m_Enabled;
                }
                CopyObjectFields(source, copy, map, 0);
            }
        }

        private static void CopyObjectFields(object source, object copy, Dictionary<Object, Object> map, int depth)
        {
            for (Type t = source.GetType(); t != null && t != typeof(object) && t != typeof(MonoBehaviour) && t != typeof(Behaviour)
                && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
            {
                bool engine = IsEngineType(t);
                foreach (FieldInfo field in t.GetFields(k_DeclaredInstance))
                {
                    if (field.IsLiteral || IsDelegateLike(field.FieldType))
                    {
                        continue;
                    }
                    if (!engine && (!IsSerializedField(field) || !IsSerializableType(field.FieldType)))
                    {
                        continue;
                    }
                    field.SetValue(copy, CopyValue(field.GetValue(source), map, depth));
                }
            }
        }

        private static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
        {
            if (value == null)
            {
                return null;
            }
            Object obj = value as Object;
            if (!ReferenceEquals(obj, null))
            {
                Object mapped;
                return map.TryGetValue(obj, out mapped) ? mapped : obj;
            }
            Type type = value.GetType();
            if (type.IsValueType || value is string || depth >= k_MaxCopyDepth)
            {
                return value;
            }
            Array array = value as Array;
            if (array != null)
            {
                if (array.Rank != 1)
                {
                    return array.Clone();
                }
                Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(CopyValue(array.GetValue(i), map, depth + 1), i);
                }
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList copy = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value)
                {
                    copy.Add(CopyValue(item, map, depth + 1));
                }
                return copy;
            }
            IDictionary dictionary = value as IDictionary;
            if (dictionary != null && type.GetConstructor(Type.EmptyTypes) != null)
            {
                IDictionary copy = (IDictionary)Activator.CreateInstance(type);
                foreach (DictionaryEntry entry in dictionary)
                {
                    copy[entry.Key] = CopyValue(entry.Value, map, depth + 1);
                }
                return copy;
            }
            if (value is IEnumerable)
            {
                try
                {
                    return Activator.CreateInstance(type, value);
                }
                catch (Exception)
                {
                    return value;
                }
            }
            if ((type.IsSerializable || IsEngineType(type)) && type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
            {
                object copy = Activator.CreateInstance(type, true);
                CopyObjectFields(value, copy, map, depth + 1);
                return copy;
            }
            return value;
        }
    }
}
