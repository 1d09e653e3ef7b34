// Stand-in for UnityEngine's Resources (engine not available here): reads the Resources folder beside the program.
// The view (prefab) JSON format is described at the top of EngineLoop.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<(string, Type), Object> sCache = new Dictionary<(string, Type), Object>();

        internal static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

        /// <summary>Loads now; the request completes at the start of the next frame.</summary>
        public static ResourceRequest LoadAsync<T>(string path) where T : Object
        {
            var req = new ResourceRequest { m_Asset = Load(path, typeof(T)) };
            EngineLoop.NextFrame(req.Complete);
            return req;
        }

        public static void UnloadAsset(Object assetToUnload)
        {
            if (assetToUnload is GameObject || assetToUnload is Component)
            {
                Debug.LogError("UnloadAsset may only be used on individual assets and can not be used on GameObject's / Components");
                return;
            }
            // Here unloading only drops the object from the cache, so the next Load reads the file
            // into a new object; Unity frees the asset's loaded data instead.
            foreach (var k in sCache.Where(kv => ReferenceEquals(kv.Value, assetToUnload)).Select(kv => kv.Key).ToList()) sCache.Remove(k);
        }

        internal static void ClearCache() => sCache.Clear();

        internal static Object Load(string path, Type type)
        {
            if (path == null) return null;
            var key = (path.Replace('\\', '/').Trim('/').ToLowerInvariant(), type);
            if (sCache.TryGetValue(key, out var cached) && Object.Alive(cached)) return cached;
            var file = FindFile(path);
            if (file == null) return null;
            var asset = Read(file, type);
            if (asset != null) sCache[key] = asset;
            return asset;
        }

        /// <summary>Resources/&lt;path&gt;.&lt;any extension&gt;, each segment matched without regard to case.</summary>
        internal static string FindFile(string path)
        {
            var segs = path.Replace('\\', '/').Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            if (segs.Length == 0) return null;
            var dir = Root;
            if (!Directory.Exists(dir)) return null;
            for (int i = 0; i < segs.Length - 1; i++)
            {
                var next = Pick(Directory.GetDirectories(dir), segs[i], Path.GetFileName);
                if (next == null) return null;
                dir = next;
            }
            var files = Directory.GetFiles(dir).Where(f => !f.EndsWith(".meta", StringComparison.OrdinalIgnoreCase)).ToArray();
            return Pick(files, segs[segs.Length - 1], Path.GetFileNameWithoutExtension);
        }

        static string Pick(string[] entries, string seg, Func<string, string> nameOf)
        {
            Array.Sort(entries, StringComparer.Ordinal);
            return entries.FirstOrDefault(e => nameOf(e) == seg)
                ?? entries.FirstOrDefault(e => string.Equals(nameOf(e), seg, StringComparison.OrdinalIgnoreCase));
        }

        static Object Read(string file, Type type)
        {
            var stem = Path.GetFileNameWithoutExtension(file);
            if (type == typeof(Object))
            {
                var text = File.ReadAllText(file);
                bool view = false;
                try { view = JToken.Parse(text) is JObject o && (o["components"] != null || o["children"] != null); } catch (JsonException) { }
                type = view ? typeof(GameObject) : typeof(TextAsset);
            }
            if (type == typeof(TextAsset)) return new TextAsset(File.ReadAllText(file)) { name = stem };
            if (type == typeof(GameObject)) return ViewLoader.Build(JObject.Parse(File.ReadAllText(file)), stem);
            if (typeof(Component).IsAssignableFrom(type)) return (Load(file, typeof(GameObject)) as GameObject)?.GetComponent(type);
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                if (type.IsAbstract) return null;
                var text = File.ReadAllText(file);
                var so = ScriptableObject.Create(type, s => JsonConvert.PopulateObject(text, s, Ser.Settings));
                so.name = stem;
                return so;
            }
            if (typeof(Object).IsAssignableFrom(type) && !type.IsAbstract)
            {
                // Art and sound are placeholders here: any file under the path stands for the asset.
                var o = (Object)Activator.CreateInstance(type, true);
                o.name = stem;
                return o;
            }
            return null;
        }
    }

    /// <summary>Unity-style serialization rules shared by the view loader, the ScriptableObject reader and Instantiate.</summary>
    internal static class Ser
    {
        sealed class UnityFieldsResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType) =>
                SerializedFields(objectType).Cast<MemberInfo>().ToList();

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var p = base.CreateProperty(member, memberSerialization);
                p.Readable = true; p.Writable = true;
                return p;
            }
        }

        internal static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            ContractResolver = new UnityFieldsResolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
        };
        internal static readonly JsonSerializer Serializer = JsonSerializer.Create(Settings);

        static readonly Dictionary<Type, FieldInfo[]> sFields = new Dictionary<Type, FieldInfo[]>();
        static readonly Dictionary<Type, FieldInfo[]> sAllFields = new Dictionary<Type, FieldInfo[]>();

        /// <summary>Public and [SerializeField] instance fields, base classes included.</summary>
        internal static FieldInfo[] SerializedFields(Type t)
        {
            lock (sFields)
            {
                if (sFields.TryGetValue(t, out var r)) return r;
                var list = new List<FieldInfo>();
                // Auto-property backing fields marked [field: SerializeField] are left out here
                // because they carry CompilerGeneratedAttribute, whereas Unity serializes them.
                for (var x = t; x != null && x != typeof(object); x = x.BaseType)
                    foreach (var f in x.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsNotSerialized && !f.IsInitOnly && !f.IsDefined(typeof(CompilerGeneratedAttribute), false))
                            list.Add(f);
                return sFields[t] = list.ToArray();
            }
        }

        /// <summary>Every instance field, base classes included (down to, not including, stopAt).</summary>
        internal static FieldInfo[] AllFields(Type t)
        {
            lock (sAllFields)
            {
                if (sAllFields.TryGetValue(t, out var r)) return r;
                var list = new List<FieldInfo>();
                for (var x = t; x != null && x != typeof(object) && x != typeof(Object) && x != typeof(Component) && x != typeof(Behaviour) && x != typeof(MonoBehaviour); x = x.BaseType)
                    list.AddRange(x.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly));
                return sAllFields[t] = list.ToArray();
            }
        }

        internal static bool IsPlainSerializable(Type t) =>
            !t.IsPrimitive && !t.IsEnum && t != typeof(string) && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t)
            && !t.IsArray && !t.IsAbstract && !t.IsInterface
            && (t.IsDefined(typeof(SerializableAttribute), false) || (t.Namespace ?? "").StartsWith("UnityEngine"))
            && !(t.Namespace ?? "").StartsWith("System");

        internal static Type ListElement(Type t) =>
            t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;

        internal static object NewInstance(Type t)
        {
            if (t.IsValueType) return Activator.CreateInstance(t);
            var ctor = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            return ctor != null ? ctor.Invoke(null) : RuntimeHelpers.GetUninitializedObject(t);
        }

        static readonly Dictionary<string, Type> sTypes = new Dictionary<string, Type>();

        /// <summary>By full name, else by simple name (nested as "Outer+Inner"), across all loaded assemblies.</summary>
        internal static Type ResolveType(string name)
        {
            lock (sTypes)
            {
                if (sTypes.TryGetValue(name, out var t)) return t;
                var asms = AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic).ToArray();
                t = asms.Select(a => a.GetType(name, false)).FirstOrDefault(x => x != null);
                if (t == null)
                {
                    var all = asms.SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(x => x != null).ToArray(); } });
                    var cands = all.Where(x => x.Name == name || (x.FullName ?? "").EndsWith("." + name) || (x.FullName ?? "").EndsWith("+" + name) || x.FullName == name).ToList();
                    t = cands.FirstOrDefault(x => typeof(Object).IsAssignableFrom(x) && !x.IsAbstract) ?? cands.FirstOrDefault();
                }
                return sTypes[name] = t;
            }
        }
    }

    /// <summary>Builds the inactive template of a view from its JSON tree.</summary>
    internal static class ViewLoader
    {
        internal static GameObject Build(JObject json, string fallbackName)
        {
            var fills = new List<(object target, JObject fields)>();
            var root = Node(json, null, fallbackName, fills);
            foreach (var (target, fields) in fills) Fill(target, fields, root);
            return root;
        }

        static GameObject Node(JObject j, Transform parent, string fallbackName, List<(object, JObject)> fills)
        {
            var go = new GameObject((string)j["name"] ?? fallbackName, true);
            go.m_ActiveSelf = (bool?)j["active"] ?? true;
            if (parent != null) { go.m_Transform.m_Parent = parent; parent.m_Children.Add(go.m_Transform); }
            if (j["components"] is JArray comps)
                foreach (var c in comps.OfType<JObject>())
                {
                    var tn = (string)c["type"];
                    var type = tn == null ? null : Ser.ResolveType(tn);
                    if (type == null || !typeof(Component).IsAssignableFrom(type)) { Debug.LogError($"View '{fallbackName}': unknown component type '{tn}'"); continue; }
                    var comp = type == typeof(Transform) ? go.m_Transform : go.AddComponent(type);
                    if (comp != null && c["fields"] is JObject f) fills.Add((comp, f));
                }
            if (j["children"] is JArray children)
                foreach (var ch in children.OfType<JObject>()) Node(ch, go.m_Transform, "GameObject", fills);
            return go;
        }

        static void Fill(object target, JObject fields, GameObject root)
        {
            var t = target.GetType();
            foreach (var p in fields.Properties())
            {
                var f = FindField(t, p.Name);
                if (f != null) { f.SetValue(target, Convert(p.Value, f.FieldType, root)); continue; }
                var prop = FindProperty(t, p.Name);
                if (prop != null) { prop.SetValue(target, Convert(p.Value, prop.PropertyType, root)); continue; }
                Debug.LogWarning($"View '{root.GetName()}': {t.Name} has no serialized field '{p.Name}'");
            }
        }

        static FieldInfo FindField(Type t, string name)
        {
            var fs = Ser.SerializedFields(t);
            return fs.FirstOrDefault(f => f.Name == name) ?? fs.FirstOrDefault(f => string.Equals(f.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        static PropertyInfo FindProperty(Type t, string name)
        {
            var ps = t.GetProperties(BindingFlags.Instance | BindingFlags.Public).Where(p => p.CanWrite && p.GetSetMethod() != null && p.GetIndexParameters().Length == 0).ToArray();
            return ps.FirstOrDefault(p => p.Name == name) ?? ps.FirstOrDefault(p => string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        static object Convert(JToken token, Type type, GameObject root)
        {
            if (token == null || token.Type == JTokenType.Null) return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (type == typeof(GameObject)) return ResolvePath((string)token, root, null);
            if (type == typeof(Object) || typeof(Component).IsAssignableFrom(type)) return ResolvePath((string)token, root, type);
            if (typeof(Object).IsAssignableFrom(type)) return Resources.Load((string)token, type);
            if (type.IsArray && token is JArray arr)
            {
                var et = type.GetElementType();
                var a = Array.CreateInstance(et, arr.Count);
                for (int i = 0; i < arr.Count; i++) a.SetValue(Convert(arr[i], et, root), i);
                return a;
            }
            var le = Ser.ListElement(type);
            if (le != null && token is JArray larr)
            {
                var l = (IList)Activator.CreateInstance(type);
                foreach (var e in larr) l.Add(Convert(e, le, root));
                return l;
            }
            if (token is JObject obj && Ser.IsPlainSerializable(type) && type.IsDefined(typeof(SerializableAttribute), false))
            {
                var inst = Ser.NewInstance(type);
                Fill(inst, obj, root);
                return inst;
            }
            return token.ToObject(type, Ser.Serializer);
        }

        /// <summary>"" or "." = root, "A/B" = child path; "A/B:TypeName" = that object's component of the type.</summary>
        static object ResolvePath(string spec, GameObject root, Type want)
        {
            if (spec == null) return null;
            string path = spec, typeName = null;
            int colon = spec.LastIndexOf(':');
            if (colon >= 0) { path = spec.Substring(0, colon); typeName = spec.Substring(colon + 1); }
            path = path.Trim();
            var t = path == "" || path == "." ? root.m_Transform : root.m_Transform.Find(path);
            if (t == null) { Debug.LogWarning($"View '{root.GetName()}': no object at path '{path}'"); return null; }
            var go = t.m_GameObject;
            if (want == null) return go;
            var ct = typeName != null ? Ser.ResolveType(typeName) : want == typeof(Object) ? null : want;
            if (ct == null) return go;
            if (ct == typeof(GameObject)) return want.IsAssignableFrom(typeof(GameObject)) ? go : null;
            var comp = go.m_Components.FirstOrDefault(c => ct.IsInstanceOfType(c) && want.IsInstanceOfType(c));
            if (comp == null) Debug.LogWarning($"View '{root.GetName()}': '{path}' has no {ct.Name}");
            return comp;
        }
    }

    /// <summary>Instantiate: copies a GameObject tree with its components; references inside the tree point at the copies.</summary>
    internal static class Cloner
    {
        internal static Object Clone(Object original)
        {
            if (!Object.Alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is GameObject go) return CloneTree(go, out _);
            if (original is Component c)
            {
                var rootClone = CloneTree(c.m_GameObject, out var map);
                return map.TryGetValue(c, out var cc) ? (Object)cc : rootClone;
            }
            var copy = Copy(original, new Dictionary<object, object>(ReferenceEqualityComparer.Instance), true);
            return (Object)copy;
        }

        static GameObject CloneTree(GameObject src, out Dictionary<object, object> map)
        {
            map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<(Component src, Component dst)>();
            var root = Structure(src, null, map, pairs);
            foreach (var (s, d) in pairs) CopyFields(s, d, map);
            // Go live.
            var nodes = new List<GameObject>();
            void Collect(GameObject g) { nodes.Add(g); foreach (var ch in g.m_Transform.m_Children) Collect(ch.m_GameObject); }
            Collect(root);
            root.m_SceneHandle = SceneManagement.SceneManager.CreationSceneHandle;
            foreach (var g in nodes) { g.m_IsPrefab = false; g.m_LastActive = false; GameObject.sLive.Add(g); }
            EngineLoop.RefreshActive(root);
            return root;
        }

        static GameObject Structure(GameObject src, Transform parent, Dictionary<object, object> map, List<(Component, Component)> pairs)
        {
            // The copy keeps the source's exact name, unlike Unity's Instantiate, which appends
            // "(Clone)" to the name of the root object it returns.
            var dst = new GameObject(src.GetName(), true) { m_ActiveSelf = src.m_ActiveSelf };
            map[src] = dst;
            if (src.m_Transform is RectTransform) dst.AddComponent(typeof(RectTransform));
            if (parent != null) { dst.m_Transform.m_Parent = parent; parent.m_Children.Add(dst.m_Transform); }
            dst.m_Transform.CopyFrom(src.m_Transform);
            map[src.m_Transform] = dst.m_Transform;
            foreach (var c in src.m_Components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                Component d;
                var prev = Component.sPendingOwner;
                Component.sPendingOwner = dst;
                try { d = (Component)Activator.CreateInstance(c.GetType(), true); }
                finally { Component.sPendingOwner = prev; }
                dst.Attach(d);
                if (c is Behaviour sb && d is Behaviour db) db.m_Enabled = sb.m_Enabled;
                map[c] = d;
                pairs.Add((c, d));
            }
            foreach (var ch in src.m_Transform.m_Children) Structure(ch.m_GameObject, dst.m_Transform, map, pairs);
            return dst;
        }

        /// <summary>Engine (stand-in) classes keep their state in plain fields: all are copied. Game classes: the serialized fields.</summary>
        static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            bool engine = src.GetType().Assembly == typeof(Object).Assembly;
            var fields = engine ? Ser.AllFields(src.GetType()) : Ser.SerializedFields(src.GetType());
            foreach (var f in fields)
            {
                if (f.IsInitOnly && !engine) continue;
                if (!engine && !f.FieldType.IsValueType && f.FieldType != typeof(string) && !typeof(Object).IsAssignableFrom(f.FieldType)
                    && !f.FieldType.IsArray && Ser.ListElement(f.FieldType) == null && !Ser.IsPlainSerializable(f.FieldType)) continue;
                f.SetValue(dst, Copy(f.GetValue(src), map, false));
            }
        }

        static object Copy(object v, Dictionary<object, object> map, bool topLevelAsset)
        {
            if (v == null || v is string || v is Delegate) return v;
            var t = v.GetType();
            if (t.IsPrimitive || t.IsEnum) return v;
            if (v is Object o && !topLevelAsset) return map.TryGetValue(o, out var m) ? m : o;
            if (map.TryGetValue(v, out var done)) return done;
            if (v is Array arr)
            {
                var a = Array.CreateInstance(t.GetElementType(), arr.Length);
                map[v] = a;
                for (int i = 0; i < arr.Length; i++) a.SetValue(Copy(arr.GetValue(i), map, false), i);
                return a;
            }
            if (Ser.ListElement(t) != null)
            {
                var l = (IList)Activator.CreateInstance(t);
                map[v] = l;
                foreach (var e in (IList)v) l.Add(Copy(e, map, false));
                return l;
            }
            if (t.IsValueType && (t.Namespace ?? "").StartsWith("UnityEngine") && !t.IsDefined(typeof(SerializableAttribute), false)) return v;
            if (topLevelAsset || Ser.IsPlainSerializable(t))
            {
                var n = topLevelAsset ? RuntimeHelpers.GetUninitializedObject(t) : Ser.NewInstance(t);
                // Recording each copy in the map makes fields that shared one plain [Serializable]
                // instance share one copy in the clone, and a null field stays null; Unity copies
                // such objects by value, so each field gets its own copy and a null field comes
                // back as a new instance.
                if (!t.IsValueType) map[v] = n;
                if (n is Object no) no.m_InstanceId = Object.NextId();
                bool engine = t.Assembly == typeof(Object).Assembly || topLevelAsset;
                foreach (var f in engine ? AllFieldsOf(t) : Ser.SerializedFields(t))
                    f.SetValue(n, Copy(f.GetValue(v), map, false));
                return n;
            }
            return v;
        }

        static IEnumerable<FieldInfo> AllFieldsOf(Type t)
        {
            for (var x = t; x != null && x != typeof(object); x = x.BaseType)
                foreach (var f in x.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (f.Name != nameof(Object.m_InstanceId)) yield return f;
        }
    }
}
