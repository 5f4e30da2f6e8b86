// Stand-in of the Unity engine (not rebuilt): the placeholder text that stands for what Unity's editor saves in
// scenes, prefabs (.prefab) and assets (.asset), and the blank fields of placeholders. A prefab's text:
//   # a comment
//   Full.Type.Name            a component on the object
//     field = <JSON value>    a field (public or [SerializeField]) of the component above
//   > Child                   a child object; the lines indented under it are its own
//   UnityEngine.GameObject    the object itself, whose tag, layer and active (false: made inactive) lines set
// A value for a UnityEngine.Object field is a string: "@name" another asset (of the same bundle, or a file of the
// same Resources folder), "." or "./a/b" an object of this prefab (its root, or a path of child names), anything
// else a Resources path. An asset's text is its ScriptableObject's type name, then its field lines.
// Blank fields: a placeholder's null serialized fields of the game's component types get a blank child named after
// the field with that component (a GameObject or Transform field: a plain child), lists and arrays empty ones,
// serializable classes new instances, to a few levels; strings are empty, as Unity serializes them. A field that the
// text names (`field = null` too) is never blanked.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;

namespace UnityEngine
{
    public static class Placeholders
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        const int BlankDepth = 2;
        static readonly Assembly engine = typeof(Placeholders).Assembly;
        // The fields that a placeholder's text names, null ones too, which are never blanked.
        static readonly ConditionalWeakTable<object, HashSet<string>> textNamed = new ConditionalWeakTable<object, HashSet<string>>();

        sealed class FieldLine
        {
            public object target;
            public string name;
            public JsonElement value;
        }

        /// <summary>
        /// Reads a prefab's text into a GameObject tree named name (an asset out of the scene, or, for a scene, an
        /// inactive scene object); the returned action sets the field values and blank fields, once the other assets
        /// that findAsset(name, type) finds are read.
        /// </summary>
        internal static Action Read(string name, string text, bool asset, Func<string, Type, Object> findAsset, out GameObject root)
        {
            ScriptableObject scriptable;
            return Read(name, text, asset, findAsset, out root, out scriptable);
        }

        // The same, where the text's first line may name a ScriptableObject (an asset's text), set in scriptable.
        static Action Read(string name, string text, bool asset, Func<string, Type, Object> findAsset, out GameObject root, out ScriptableObject scriptable)
        {
            GameObject top = root = new GameObject(name, asset);
            if (!asset) top.SetActive(false);
            List<FieldLine> lines = new List<FieldLine>();
            Stack<KeyValuePair<int, GameObject>> open = new Stack<KeyValuePair<int, GameObject>>();
            Dictionary<GameObject, object> last = new Dictionary<GameObject, object>();
            HashSet<Component> named = new HashSet<Component>();
            foreach (string raw in text.Split('\n'))
            {
                string line = raw.TrimEnd('\r').TrimEnd();
                string content = line.TrimStart(' ');
                if (content.Length == 0 || content[0] == '#') continue;
                int indent = line.Length - content.Length;
                while (open.Count > 0 && open.Peek().Key >= indent) open.Pop();
                GameObject at = open.Count > 0 ? open.Peek().Value : top;
                if (content.StartsWith(">"))
                {
                    GameObject child = new GameObject(content.Substring(1).Trim(), asset);
                    child.transform.SetParent(at.transform, false);
                    open.Push(new KeyValuePair<int, GameObject>(indent, child));
                    continue;
                }
                int equals = content.IndexOf('=');
                if (equals > 0 && IsIdentifier(content.Substring(0, equals).Trim()))
                {
                    object target;
                    if (!last.TryGetValue(at, out target)) { Debug.LogError("Placeholder " + name + ": a field before any component: " + content); continue; }
                    try
                    {
                        using (JsonDocument json = JsonDocument.Parse(content.Substring(equals + 1)))
                            lines.Add(new FieldLine { target = target, name = content.Substring(0, equals).Trim(), value = json.RootElement.Clone() });
                    }
                    catch (JsonException e) { Debug.LogError("Placeholder " + name + ": " + content + ": " + e.Message); }
                    continue;
                }
                Type type = FindType(content);
                if (type == null) { Debug.LogError("Placeholder " + name + ": no type " + content); continue; }
                if (type == typeof(GameObject)) { last[at] = at; continue; }
                if (typeof(ScriptableObject).IsAssignableFrom(type) && at == top && !last.ContainsKey(top))
                {
                    last[top] = Activator.CreateInstance(type, true);
                    continue;
                }
                Component existing = at.components.FirstOrDefault(c => c.GetType() == type && !named.Contains(c));
                Component component = existing ?? at.AddComponent(type);
                named.Add(component);
                last[at] = component;
            }
            object first;
            last.TryGetValue(top, out first);
            ScriptableObject made = scriptable = first as ScriptableObject;
            return () =>
            {
                foreach (FieldLine f in lines)
                {
                    textNamed.GetOrCreateValue(f.target).Add(f.name);
                    if (f.target is GameObject && f.name == "active") { ((GameObject)f.target).activeFlag = f.value.GetBoolean(); continue; }
                    MemberInfo member = FindMember(f.target.GetType(), f.name);
                    if (member == null) { Debug.LogError("Placeholder " + name + ": " + f.target.GetType().FullName + " has no field " + f.name); continue; }
                    try { SetMember(f.target, member, Value(f.value, MemberType(member), top, findAsset)); }
                    catch (Exception e) { Debug.LogError("Placeholder " + name + ": " + f.name + ": " + e.Message); }
                }
                if (made != null) made.name = name;
                else Blank(top);
            };
        }

        /// <summary>The ScriptableObject of an asset's text; its Awake and OnEnable run once its fields are set.</summary>
        internal static ScriptableObject ReadAsset(string name, string text, Func<string, Type, Object> findAsset)
        {
            GameObject holder;
            ScriptableObject so;
            Read(name, text, true, findAsset, out holder, out so)();
            holder.DestroyNow();
            if (so == null) { Debug.LogError("Asset " + name + ": its first line names no ScriptableObject type"); return null; }
            Messages.Call(so, "Awake");
            Messages.Call(so, "OnEnable");
            return so;
        }

        /// <summary>
        /// A scene's placeholder objects, read from its text as a prefab's: the root, named name, and its children,
        /// in the scene, with their blank fields; "@name" and other references are Resources paths. The root is
        /// activated once all is set, so that Awake comes after, as when Unity loads a scene.
        /// </summary>
        public static GameObject CreateScene(string name, string text)
        {
            GameObject root;
            Read(name, text, false, (n, t) => Resources.Load(n, t), out root)();
            root.SetActive(true);
            return root;
        }

        static bool IsIdentifier(string s)
        {
            return s.Length > 0 && (char.IsLetter(s[0]) || s[0] == '_') && s.All(c => char.IsLetterOrDigit(c) || c == '_');
        }

        internal static Type FindType(string fullName)
        {
            return AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(fullName)).FirstOrDefault(t => t != null);
        }

        static bool IsEngineBase(Type t)
        {
            return t == null || t == typeof(object) || t == typeof(ValueType) || t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(ScriptableObject);
        }

        // A field the text may set: public or [SerializeField] (any field of the engine's own types), else a
        // writable property of an engine type.
        static MemberInfo FindMember(Type type, string name)
        {
            for (Type t = type; !IsEngineBase(t); t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, Fields);
                if (f != null && !f.IsInitOnly && (f.IsPublic || t.Assembly == engine || f.IsDefined(typeof(SerializeField)))) return f;
            }
            PropertyInfo p = type.Assembly == engine ? type.GetProperty(name, BindingFlags.Instance | BindingFlags.Public) : null;
            return p != null && p.CanWrite ? p : null;
        }

        static Type MemberType(MemberInfo m) { return m is FieldInfo ? ((FieldInfo)m).FieldType : ((PropertyInfo)m).PropertyType; }

        static void SetMember(object target, MemberInfo m, object value)
        {
            if (m is FieldInfo) ((FieldInfo)m).SetValue(target, value);
            else ((PropertyInfo)m).SetValue(target, value);
        }

        static object Value(JsonElement v, Type type, GameObject root, Func<string, Type, Object> findAsset)
        {
            if (v.ValueKind == JsonValueKind.Null) return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (typeof(Object).IsAssignableFrom(type)) return Reference(v.GetString(), type, root, findAsset);
            if (type == typeof(string)) return v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
            if (type.IsEnum) return v.ValueKind == JsonValueKind.String ? Enum.Parse(type, v.GetString(), true) : Enum.ToObject(type, v.GetInt64());
            if (type == typeof(bool)) return v.GetBoolean();
            if (type.IsPrimitive) return Convert.ChangeType(v.ValueKind == JsonValueKind.String ? (object)v.GetString() : v.GetDouble(), type, System.Globalization.CultureInfo.InvariantCulture);
            if (type.IsArray)
            {
                JsonElement[] items = v.EnumerateArray().ToArray();
                Array array = Array.CreateInstance(type.GetElementType(), items.Length);
                for (int i = 0; i < items.Length; i++) array.SetValue(Value(items[i], type.GetElementType(), root, findAsset), i);
                return array;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(type);
                foreach (JsonElement item in v.EnumerateArray()) list.Add(Value(item, type.GetGenericArguments()[0], root, findAsset));
                return list;
            }
            object instance = type.IsValueType || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(type, true) : RuntimeHelpers.GetUninitializedObject(type);
            foreach (JsonProperty p in v.EnumerateObject())
            {
                MemberInfo member = FindMember(type, p.Name);
                if (member == null) throw new MissingFieldException(type.FullName, p.Name);
                SetMember(instance, member, Value(p.Value, MemberType(member), root, findAsset));
            }
            return instance;
        }

        static Object Reference(string name, Type type, GameObject root, Func<string, Type, Object> findAsset)
        {
            if (string.IsNullOrEmpty(name)) return null;
            Object found;
            if (name == ".") found = root;
            else if (name.StartsWith("./")) found = root.transform.Find(name.Substring(2));
            else if (name.StartsWith("@")) found = findAsset(name.Substring(1), type);
            else found = Resources.Load(name, type);
            Object result = ObjectOf(found, type);
            if (result == null) Debug.LogError("Placeholder " + root.name + ": no " + type.Name + " at " + name);
            return result;
        }

        // The object itself if of the type, else its GameObject, Transform or component of the type.
        internal static Object ObjectOf(Object found, Type type)
        {
            if ((object)found == null || type.IsInstanceOfType(found)) return found;
            GameObject go = found as GameObject ?? (found is Component ? ((Component)found).gameObject : null);
            if (go == null) return null;
            if (type == typeof(GameObject)) return go;
            return typeof(Component).IsAssignableFrom(type) ? go.GetComponent(type) : null;
        }

        /// <summary>The blank fields of every component of the game's types on the object and its children.</summary>
        public static void Blank(GameObject root) { Blank(root, 0); }

        static void Blank(GameObject root, int depth)
        {
            foreach (Transform t in root.transform.SelfAndDescendants().ToArray())
                foreach (Component c in t.gameObject.components.ToArray())
                    if (c.GetType().Assembly != engine) BlankFields(c, c.gameObject, depth, 0);
        }

        static void BlankFields(object target, GameObject owner, int depth, int nesting)
        {
            for (Type t = target.GetType(); !IsEngineBase(t); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Fields))
                {
                    if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute)) || (!f.IsPublic && !f.IsDefined(typeof(SerializeField)))) continue;
                    HashSet<string> set;
                    if (f.GetValue(target) != null || (textNamed.TryGetValue(target, out set) && set.Contains(f.Name))) continue;
                    object blank = BlankValue(f.FieldType, f.Name, owner, depth, nesting);
                    if (blank != null) f.SetValue(target, blank);
                }
        }

        static object BlankValue(Type type, string name, GameObject owner, int depth, int nesting)
        {
            if (type == typeof(string)) return "";
            if (type.IsArray) return type.GetArrayRank() == 1 ? Array.CreateInstance(type.GetElementType(), 0) : null;
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(type);
            bool own = type.Assembly != engine;
            if (type == typeof(GameObject) || type == typeof(Transform) || (typeof(Component).IsAssignableFrom(type) && own && !type.IsAbstract))
            {
                if (depth >= BlankDepth) return null;
                GameObject child = new GameObject(name, owner.isAsset);
                child.transform.SetParent(owner.transform, false);
                if (type == typeof(GameObject)) return child;
                Component component = child.AddComponent(type);
                Blank(child, depth + 1);
                return component;
            }
            if (own && type.IsClass && !type.IsAbstract && nesting < 4 && !typeof(Object).IsAssignableFrom(type) && type.IsDefined(typeof(SerializableAttribute), false)
                && type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
            {
                object instance = Activator.CreateInstance(type, true);
                BlankFields(instance, owner, depth, nesting + 1);
                return instance;
            }
            return null;
        }
    }
}
