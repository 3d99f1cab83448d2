// Stand-in for the Unity engine: prefabs and scenes as plain-text views, the binding of
// serialized fields done when one is built, component type lookup, and Resources.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    internal static class Views
    {
        internal static int building;   // objects made while building are not live yet

        // One line per object, "path: Component token...". A view has a root named rootName ('.'); a scene
        // (rootName null) has several roots, the first path segment. Returns the roots, bound, not live.
        internal static List<GameObject> Build(string[] lines, string rootName, string source)
        {
            building++;
            try
            {
                var roots = new List<GameObject>();
                var declared = new HashSet<GameObject>(ReferenceEqualityComparer.Instance);
                if (rootName != null) roots.Add(new GameObject(rootName));
                foreach (var raw in lines)
                {
                    var line = StripComment(raw).Trim();
                    if (line.Length == 0) continue;
                    int colon = line.IndexOf(':');
                    var path = (colon < 0 ? line : line.Substring(0, colon)).Trim();
                    var g = Place(path, roots, rootName != null, declared);
                    if (g == null) { Debug.LogError(source + ": bad path '" + path + "'"); continue; }
                    if (colon >= 0) foreach (var tok in Tokens(line.Substring(colon + 1))) Apply(g, tok, source);
                }
                Bind(roots, source);
                return roots;
            }
            finally { building--; }
        }

        static string StripComment(string s)
        {
            bool q = false;
            for (int i = 0; i < s.Length; i++) { if (s[i] == '"') q = !q; else if (s[i] == '#' && !q) return s.Substring(0, i); }
            return s;
        }

        static List<string> Tokens(string s)
        {
            var r = new List<string>();
            var sb = new StringBuilder();
            bool q = false, quoted = false;
            foreach (var ch in s)
            {
                if (ch == '"') { q = !q; quoted = true; }
                else if (char.IsWhiteSpace(ch) && !q) { if (sb.Length > 0 || quoted) r.Add(sb.ToString()); sb.Clear(); quoted = false; }
                else sb.Append(ch);
            }
            if (sb.Length > 0 || quoted) r.Add(sb.ToString());
            return r;
        }

        static GameObject Place(string path, List<GameObject> roots, bool view, HashSet<GameObject> declared)
        {
            if (view && path == ".") return roots[0];
            if (view && path.StartsWith("./")) path = path.Substring(2);
            var segs = path.Split('/');
            if (segs.Any(s => s.Length == 0)) return null;
            GameObject g = view ? roots[0] : null;
            for (int i = 0; i < segs.Length; i++)
            {
                bool last = i == segs.Length - 1;
                var siblings = g is null ? roots : g.transform.children.Select(t => t.m_GameObject).ToList();
                var found = siblings.LastOrDefault(x => x.m_Name == segs[i]);
                if (found is null || (last && declared.Contains(found)))
                {
                    found = new GameObject(segs[i]);
                    if (g is null) roots.Add(found); else found.transform.SetParent(g.transform);
                }
                g = found;
            }
            declared.Add(g);
            return g;
        }

        static void Apply(GameObject g, string tok, string source)
        {
            int eq = tok.IndexOf('=');
            if (tok == "inactive") g.m_Active = false;
            else if (tok.StartsWith("pos=")) g.transform.lp = ParseVector(tok.Substring(4));
            else if (tok.StartsWith("scale=")) g.transform.ls = ParseVector(tok.Substring(6));
            else if (tok.StartsWith("view="))    // an instance of a view placed here, as a prefab instance in a scene
            {
                if (Resources.Load(tok.Substring(5)) is GameObject tpl) Engine.CopyTree(tpl, g.transform);
                else Debug.LogError(source + ": no view '" + tok.Substring(5) + "'");
            }
            else if (eq > 0)
            {
                var left = tok.Substring(0, eq);
                int dot = left.LastIndexOf('.');
                var c = dot > 0 ? g.comps.FirstOrDefault(x => x.GetType().Name == left.Substring(0, dot) || x.GetType().FullName == left.Substring(0, dot)) : null;
                if (c == null) { Debug.LogError(source + ": no component for '" + tok + "' on " + g.m_Name); return; }
                SetMember(c, left.Substring(dot + 1), tok.Substring(eq + 1), source);
            }
            else
            {
                var t = FindType(tok);
                if (t == null) Debug.LogError(source + ": unknown component '" + tok + "' on " + g.m_Name);
                else if (!g.comps.Any(x => x.GetType() == t)) g.AddComponent(t);
            }
        }

        static void SetMember(Component c, string member, string value, string source)
        {
            const BindingFlags bf = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            try
            {
                for (var t = c.GetType(); t != null; t = t.BaseType)
                {
                    var f = t.GetField(member, bf | BindingFlags.DeclaredOnly);
                    if (f != null && value.StartsWith("@")) { AddCall(c, f, value.Substring(1), source); return; }
                    if (f != null) { f.SetValue(c, Parse(value, f.FieldType)); return; }
                    var p = t.GetProperty(member, bf | BindingFlags.DeclaredOnly);
                    if (p != null && p.CanWrite) { p.SetValue(c, Parse(value, p.PropertyType)); return; }
                }
                Debug.LogError(source + ": " + c.GetType().Name + " has no field '" + member + "'");
            }
            catch (Exception e) { Debug.LogError(source + ": cannot set " + c.GetType().Name + "." + member + "=" + value + ": " + (e.InnerException ?? e).Message); }
        }

        // "@Script.Method": a call the prefab wires to a script of the view (NGUI's serialized
        // EventDelegate: target + method name), added to a list field such as UIButton.onClick.
        static void AddCall(Component c, FieldInfo f, string spec, string source)
        {
            int dot = spec.LastIndexOf('.');
            Component target = null;
            for (var t = c.transform; t != null && target == null; t = t.parentT)
                target = t.m_GameObject.comps.FirstOrDefault(x => x.GetType().Name == spec.Substring(0, dot));
            var et = f.FieldType.IsGenericType ? f.FieldType.GetGenericArguments()[0] : f.FieldType;
            var ctor = et.GetConstructors().FirstOrDefault(k => k.GetParameters().Select(p => p.ParameterType).SequenceEqual(new[] { typeof(MonoBehaviour), typeof(string) }));
            if (target == null || ctor == null) { Debug.LogError(source + ": cannot wire '" + spec + "' on " + c.name); return; }
            var call = ctor.Invoke(new object[] { target, spec.Substring(dot + 1) });
            if (f.FieldType == et) f.SetValue(c, call);
            else ((IList)(f.GetValue(c) ?? Activator.CreateInstance(f.FieldType))).Add(call);
        }

        internal static bool ParseBool(string s) => s.Trim().ToLowerInvariant() is "true" or "1" or "on" or "yes";

        static object Parse(string v, Type t)
        {
            if (t == typeof(string)) return v;
            if (t == typeof(bool)) return ParseBool(v);
            if (t.IsEnum) return Enum.Parse(t, v, true);
            if (t == typeof(Vector3)) return ParseVector(v);
            return Convert.ChangeType(v, t, CultureInfo.InvariantCulture);
        }

        static Vector3 ParseVector(string s)
        {
            var p = s.Split(',').Select(x => float.Parse(x, CultureInfo.InvariantCulture)).ToArray();
            return new Vector3(p.ElementAtOrDefault(0), p.ElementAtOrDefault(1), p.ElementAtOrDefault(2));
        }

        #region binding
        internal static bool IsEngine(Type t) => t.Assembly == typeof(Object).Assembly || t.Assembly.GetName().Name == "NGUI";

        static void Bind(List<GameObject> roots, string source)
        {
            foreach (var g in roots.SelectMany(r => Engine.Tree(r, false)).ToList())
                foreach (var c in g.comps.ToArray())
                    foreach (var f in Engine.SerializedFields(c.GetType()))
                    {
                        var ft = f.FieldType;
                        var v = f.GetValue(c);
                        if (ft == typeof(string)) { if (v == null) f.SetValue(c, ""); continue; }
                        if (IsEngine(f.DeclaringType)) continue;     // only the project's own fields bind by name
                        if (typeof(Object).IsAssignableFrom(ft))
                        {
                            // Unity fills a reference field only from what the scene or prefab
                            // stored; here an empty one is taken from an object named after the
                            // field, searched under the owner first and then in every root, or
                            // made up.
                            if (v is null) f.SetValue(c, One(c, f.Name, ft, roots, source));
                        }
                        else if (ft.IsArray && typeof(Object).IsAssignableFrom(ft.GetElementType()))
                        {
                            if (v is null || ((Array)v).Cast<object>().All(x => x is null))     // also `new X[5]` left empty by the script
                            {
                                var l = Many(c, f.Name, ft.GetElementType(), roots, source);
                                var a = Array.CreateInstance(ft.GetElementType(), l.Count);
                                for (int i = 0; i < l.Count; i++) a.SetValue(l[i], i);
                                f.SetValue(c, a);
                            }
                        }
                        else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>) && typeof(Object).IsAssignableFrom(ft.GetGenericArguments()[0]))
                        {
                            var list = (IList)(v ?? Activator.CreateInstance(ft));
                            if (list.Count == 0) foreach (var x in Many(c, f.Name, ft.GetGenericArguments()[0], roots, source)) list.Add(x);
                            f.SetValue(c, list);
                        }
                    }
        }

        static GameObject Named(Component c, string name, List<GameObject> roots) =>
            Engine.Tree(c.m_GameObject, false).FirstOrDefault(x => x.m_Name == name)
            ?? roots.SelectMany(r => Engine.Tree(r, false)).FirstOrDefault(x => x.m_Name == name);

        static object Take(GameObject g, Type ft, Component owner, string field, string source)
        {
            if (ft.IsAssignableFrom(typeof(GameObject))) return g;
            if (!typeof(Component).IsAssignableFrom(ft)) return null;
            var c = g.GetComponent(ft);
            if (c is not null) return c;
            if (Makeable(ft)) return g.AddComponent(ft);
            Debug.LogWarning(source + ": " + owner.GetType().Name + "." + field + ": object " + g.m_Name + " has no " + ft.Name);
            return null;
        }

        static bool Makeable(Type ft) => IsEngine(ft) && !ft.IsAbstract && ft != typeof(Object) && ft != typeof(Component) && ft != typeof(Behaviour) && ft != typeof(MonoBehaviour);

        static object One(Component c, string name, Type ft, List<GameObject> roots, string source)
        {
            bool isComp = typeof(Component).IsAssignableFrom(ft);
            if (isComp || ft.IsAssignableFrom(typeof(GameObject)))
            {
                var g = Named(c, name, roots);
                var r = g is null ? null : Take(g, ft, c, name, source);
                if (r != null) return r;
            }
            if (isComp && !IsEngine(ft)) return c.m_GameObject.GetComponent(ft);     // never made up
            if (!Makeable(ft)) return null;
            if (isComp || ft == typeof(GameObject))
            {
                var root = c.transform;
                while (root.parentT is not null) root = root.parentT;
                var n = new GameObject(name);
                n.transform.SetParent(root);
                return ft == typeof(GameObject) ? n : ft == typeof(Transform) ? n.transform : (object)n.AddComponent(ft);
            }
            var o = (Object)Activator.CreateInstance(ft, true);
            o.m_Name = name;
            return o;
        }

        static List<object> Many(Component c, string name, Type et, List<GameObject> roots, string source)
        {
            var r = new List<object>();
            // Arrays and lists take the objects named field_0, field_1 and on until a number is
            // missing, a naming rule that Unity does not have.
            for (GameObject g; (g = Named(c, name + "_" + r.Count, roots)) is not null;) r.Add(Take(g, et, c, name, source));
            return r;
        }
        #endregion

        #region component types
        static Dictionary<string, Type> types;
        static int scanned = -1;
        static bool probed;
        static readonly HashSet<string> loaded = new HashSet<string>();

        static bool Framework(string n) => n.StartsWith("System") || n.StartsWith("Microsoft") || n is "mscorlib" or "netstandard";

        internal static Type FindType(string name)
        {
            if (types == null || (!types.ContainsKey(name) && AppDomain.CurrentDomain.GetAssemblies().Length != scanned)) Scan();
            if (!types.TryGetValue(name, out var t) && !probed)
            {
                probed = true;      // last resort: the assemblies beside the program
                foreach (var f in Directory.GetFiles(AppContext.BaseDirectory, "*.dll"))
                    try { if (!Framework(Path.GetFileNameWithoutExtension(f)) && loaded.Add(Path.GetFileNameWithoutExtension(f))) Assembly.LoadFrom(f); } catch (Exception) { }
                Scan();
                types.TryGetValue(name, out t);
            }
            return t;
        }

        static void LoadReferences(Assembly a)
        {
            if (a == null || a.IsDynamic) return;
            foreach (var r in a.GetReferencedAssemblies())
                if (!Framework(r.Name) && loaded.Add(r.Name))
                    try { LoadReferences(Assembly.Load(r)); } catch (Exception) { }
        }

        static void Scan()
        {
            LoadReferences(Assembly.GetEntryAssembly());
            foreach (var a in AppDomain.CurrentDomain.GetAssemblies()) LoadReferences(a);
            var all = AppDomain.CurrentDomain.GetAssemblies();
            scanned = all.Length;
            types = new Dictionary<string, Type>();
            foreach (var a in all)
            {
                if (a.IsDynamic || Framework(a.GetName().Name)) continue;
                Type[] ts;
                try { ts = a.GetTypes(); } catch (ReflectionTypeLoadException e) { ts = e.Types.Where(x => x != null).ToArray(); }
                foreach (var t in ts)
                    if (typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !t.IsGenericTypeDefinition)
                    { types.TryAdd(t.FullName, t); types.TryAdd(t.Name, t); }
            }
        }
        #endregion
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        // <root>/<path>.txt: a view template (not live: Instantiate makes the live copy); .png/.jpg: a Texture2D;
        // .wav/.ogg: an AudioClip; nothing there: null.
        public static Object Load(string path)
        {
            if (cache.TryGetValue(path, out var o) && Object.Alive(o)) return o;
            var b = Path.Combine(Player.ResourcesRoot, path);
            var name = Path.GetFileName(path);
            if (File.Exists(b + ".txt")) o = Views.Build(File.ReadAllLines(b + ".txt"), name, path + ".txt")[0];
            else if (Ext(b, ".png", ".jpg") is string img) { var t = new Texture2D(0, 0) { name = name }; t.LoadImage(File.ReadAllBytes(img)); o = t; }
            else if (Ext(b, ".wav", ".ogg") != null) o = new AudioClip { name = name };
            else return null;
            return cache[path] = o;
        }

        static string Ext(string b, params string[] exts) => exts.Select(e => b + e).FirstOrDefault(File.Exists);

        /// <summary>
        /// Nothing is unloaded and the operation is already done, while Unity's call frees unused
        /// assets and finishes later.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation { isDone = true, progress = 1 };
    }
}
