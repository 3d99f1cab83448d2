// Stand-in for the Unity engine: the object model (Object, GameObject, Component, Behaviour, Transform)
// with Unity's null semantics, activation messages, deferred Destroy and Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal string m_Name = "";
        internal bool destroyed;

        public string name
        {
            get => this is Component c ? c.m_GameObject?.m_Name : m_Name;
            set { if (this is Component c) c.m_GameObject.m_Name = value; else m_Name = value; }
        }

        internal static bool Alive(Object o) => o is not null && !o.destroyed;
        internal Object ShallowCopy() => (Object)MemberwiseClone();

        public override string ToString() => name + " (" + GetType().FullName + ")";
        public override bool Equals(object o) => o is Object u ? this == u : o == null && !Alive(this);
        public override int GetHashCode() => base.GetHashCode();
        public static bool operator ==(Object a, Object b) => Alive(a) || Alive(b) ? ReferenceEquals(a, b) : true;
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => Alive(o);

        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t) { if (Alive(obj)) Player.destroys.Add((obj, Player.now + t)); }
        public static void DestroyImmediate(Object obj) => Engine.DestroyNow(obj);
        public static Object Instantiate(Object original) => Engine.Clone(original);
        public static Object FindObjectOfType(Type type) => Engine.FindAll(type).FirstOrDefault();
        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static Object[] FindObjectsOfType(Type type) => Engine.FindAll(type).ToArray();
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> comps = new List<Component>();
        internal bool live, m_Active = true;
        public Transform transform { get; }

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, Views.building == 0) { }
        internal GameObject(string name, bool live)
        {
            m_Name = name;
            this.live = live;
            transform = new Transform { m_GameObject = this };
            comps.Add(transform);
            if (live) Engine.roots.Add(this);
        }

        public GameObject gameObject => this;
        public bool activeSelf => m_Active;
        public bool activeInHierarchy => live && !destroyed && ActiveChain;
        internal bool ActiveChain => m_Active && (transform.parentT is null || transform.parentT.m_GameObject.ActiveChain);

        public void SetActive(bool value)
        {
            if (m_Active == value) return;
            bool was = activeInHierarchy;
            m_Active = value;
            Engine.Changed(this, was);
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type) => comps.FirstOrDefault(c => type.IsInstanceOfType(c));
        public T GetComponentInChildren<T>() => (T)(object)Engine.InChildren(this, typeof(T));
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (type == typeof(Transform)) return transform;
            var c = (Component)Activator.CreateInstance(type, true);
            c.m_GameObject = this;
            comps.Add(c);
            if (c is MonoBehaviour mb && activeInHierarchy) Engine.Wake(mb);
            return c;
        }

        public AudioSource audio => GetComponent<AudioSource>();
        public static GameObject Find(string name) => Engine.Resolve(name, false);
        public void SendMessage(string methodName, object value = null)
        {
            // A method name that no component declares is skipped silently here, whereas Unity's
            // SendMessage by default logs an error when it finds no receiver.
            foreach (var c in comps.ToArray()) if (c is MonoBehaviour) Engine.Call(c, methodName, value);
        }
    }

    public class Component : Object
    {
        internal GameObject m_GameObject;
        public GameObject gameObject => m_GameObject;
        public Transform transform => m_GameObject?.transform;
        public T GetComponent<T>() => m_GameObject.GetComponent<T>();
        public Component GetComponent(Type type) => m_GameObject.GetComponent(type);
        public T GetComponentInChildren<T>() => m_GameObject.GetComponentInChildren<T>();
        public Animation animation => GetComponent<Animation>();
        public AudioSource audio => GetComponent<AudioSource>();
        public void SendMessage(string methodName, object value = null) => m_GameObject.SendMessage(methodName, value);
        // Stand-in hook: the state `show` prints for this component (a widget's text, value or sprite), or null.
        public virtual string ShowState() => null;
    }

    public class Behaviour : Component
    {
        [SerializeField] internal bool m_Enabled = true;
        public bool enabled
        {
            get => m_Enabled;
            set { if (m_Enabled == value) return; m_Enabled = value; if (this is MonoBehaviour mb) Engine.EnableChanged(mb); }
        }
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();
        internal Vector3 lp, ls = Vector3.one, le;
        internal Transform() { }

        public Vector3 localPosition { get => lp; set => lp = value; }
        public Vector3 localScale { get => ls; set => ls = value; }
        public Vector3 localEulerAngles { get => le; set => le = new Vector3(Norm(value.x), Norm(value.y), Norm(value.z)); }
        static float Norm(float a) { a %= 360f; return a < 0 ? a + 360f : a; }
        // World position approximated as the sum of the local positions up the chain (no rotation or scale).
        public Vector3 position
        {
            get { var p = lp; for (var t = parentT; t is not null; t = t.parentT) p += t.lp; return p; }
            set => lp += value - position;
        }

        public Transform parent { get => parentT; set => SetParent(value); }
        /// <summary>
        /// Unlike Unity, whose SetParent(p) and parent setter keep the world position by default,
        /// this keeps the local position, so the summed position of the moved object shifts with
        /// its new parent chain.
        /// </summary>
        public void SetParent(Transform p)
        {
            if (ReferenceEquals(p, parentT)) return;
            for (var t = p; t is not null; t = t.parentT) if (ReferenceEquals(t, this)) return;
            var g = m_GameObject;
            bool was = g.activeInHierarchy;
            if (parentT is not null) parentT.children.Remove(this); else Engine.roots.Remove(g);
            parentT = p;
            if (p is not null) p.children.Add(this); else if (g.live && !g.destroyed) Engine.roots.Add(g);
            Engine.Changed(g, was);
        }

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
        public Transform FindChild(string name) => Find(name);
        public Transform Find(string name)
        {
            var t = this;
            foreach (var s in name.Split('/'))
                if ((t = t.children.FirstOrDefault(c => c.m_GameObject.m_Name == s)) is null) return null;
            return t;
        }
    }

    // Engine internals: roots of the live scene, activation, messages, destroy, clone, lookups.
    internal static class Engine
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        #region messages
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal static MethodInfo Method(Type t, string name)
        {
            if (methods.TryGetValue((t, name), out var mi)) return mi;
            for (var x = t; x != null && x != typeof(MonoBehaviour) && x != typeof(object) && mi == null; x = x.BaseType)
                mi = x.GetMethods(All).FirstOrDefault(m => m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1);
            return methods[(t, name)] = mi;
        }

        internal static object Call(Component c, string name, object arg = null)
        {
            var mi = Method(c.GetType(), name);
            if (mi == null) return null;
            try { return mi.Invoke(c, mi.GetParameters().Length == 1 ? new[] { arg } : null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (Exception e) { Debug.LogException(e); }
            return null;
        }
        #endregion

        #region activation
        internal static void Changed(GameObject g, bool was)
        {
            bool now = g.activeInHierarchy;
            if (!was && now) Activate(g); else if (was && !now) Deactivate(g);
        }

        internal static void Activate(GameObject g)
        {
            foreach (var c in g.comps.ToArray())
            {
                if (!g.activeInHierarchy) return;
                if (c is MonoBehaviour mb && !mb.destroyed) Wake(mb);
            }
            foreach (var t in g.transform.children.ToArray())
                if (t.m_GameObject.m_Active && g.activeInHierarchy) Activate(t.m_GameObject);
        }

        internal static void Wake(MonoBehaviour mb)
        {
            if (!mb.awoken) { mb.awoken = true; Call(mb, "Awake"); }
            if (mb.m_Enabled && !mb.onEnabled && !mb.destroyed && mb.m_GameObject.activeInHierarchy) { mb.onEnabled = true; Call(mb, "OnEnable"); }
        }

        internal static void Deactivate(GameObject g)
        {
            foreach (var c in g.comps.ToArray())
                if (c is MonoBehaviour mb)
                {
                    Player.StopCoroutines(mb, null);
                    if (mb.onEnabled) { mb.onEnabled = false; Call(mb, "OnDisable"); }
                }
            foreach (var t in g.transform.children.ToArray()) if (t.m_GameObject.m_Active) Deactivate(t.m_GameObject);
        }

        internal static void EnableChanged(MonoBehaviour mb)
        {
            if (!mb.awoken || mb.destroyed || !mb.m_GameObject.activeInHierarchy) return;
            if (mb.m_Enabled && !mb.onEnabled) { mb.onEnabled = true; Call(mb, "OnEnable"); }
            else if (!mb.m_Enabled && mb.onEnabled) { mb.onEnabled = false; Call(mb, "OnDisable"); }
        }

        internal static void GoLive(GameObject root)
        {
            foreach (var g in Tree(root, false)) g.live = true;
            if (root.transform.parentT is null && !roots.Contains(root)) roots.Add(root);
            if (root.activeInHierarchy) Activate(root);
        }
        #endregion

        #region destroy
        internal static void DestroyNow(Object o)
        {
            if (!Object.Alive(o)) return;
            switch (o)
            {
                case GameObject g:
                    if (g.activeInHierarchy) Deactivate(g);
                    Kill(g);
                    if (g.transform.parentT is not null) g.transform.parentT.children.Remove(g.transform); else roots.Remove(g);
                    break;
                case Transform t:
                    Debug.LogError("Destroying the transform component is not allowed: " + t.name);
                    break;
                case Component c:
                    if (c is MonoBehaviour mb) Bury(mb, true);
                    c.m_GameObject.comps.Remove(c);
                    c.destroyed = true;
                    break;
                default:
                    o.destroyed = true;
                    break;
            }
        }

        static void Bury(MonoBehaviour mb, bool disable)
        {
            Player.StopCoroutines(mb, null);
            Player.invokes.RemoveAll(i => ReferenceEquals(i.owner, mb));
            if (disable && mb.onEnabled) { mb.onEnabled = false; Call(mb, "OnDisable"); }
            if (mb.awoken) Call(mb, "OnDestroy");
        }

        static void Kill(GameObject g)
        {
            foreach (var c in g.comps.ToArray()) if (c is MonoBehaviour mb) Bury(mb, false);
            foreach (var t in g.transform.children.ToArray()) Kill(t.m_GameObject);
            g.destroyed = true;
            foreach (var c in g.comps) c.destroyed = true;
        }
        #endregion

        #region clone
        internal static Object Clone(Object o)
        {
            if (!Object.Alive(o)) throw new ArgumentException("The Object you want to instantiate is null.");
            if (o is GameObject || o is Component)
            {
                var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
                var src = o as GameObject ?? ((Component)o).m_GameObject;
                var root = CopyTree(src, null, map);
                root.m_Name = src.m_Name + "(Clone)";
                GoLive(root);
                return (Object)map[o];
            }
            // Anything other than a GameObject or Component is copied shallowly here, so its
            // reference fields stay shared with the original, whereas Unity's Instantiate makes a
            // full copy of the object.
            var copy = o.ShallowCopy();
            copy.m_Name = o.m_Name + "(Clone)";
            return copy;
        }

        // A copy of a subtree with its fields remapped, not live yet (also how a scene holds a view instance).
        internal static GameObject CopyTree(GameObject src, Transform parent, Dictionary<object, object> map = null)
        {
            map ??= new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<(Component, Component)>();
            var root = Copy(src, parent, map, pairs);
            foreach (var (a, b) in pairs) CopyFields(a, b, map);
            return root;
        }

        static GameObject Copy(GameObject s, Transform parent, Dictionary<object, object> map, List<(Component, Component)> pairs)
        {
            var g = new GameObject(s.m_Name, false) { m_Active = s.m_Active };
            var t = g.transform;
            map[s] = g; map[s.transform] = t;
            t.lp = s.transform.lp; t.ls = s.transform.ls; t.le = s.transform.le;
            if (parent is not null) { t.parentT = parent; parent.children.Add(t); }
            foreach (var c in s.comps)
            {
                if (c is Transform) continue;
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.m_GameObject = g;
                g.comps.Add(n);
                map[c] = n;
                pairs.Add((c, n));
            }
            foreach (var ch in s.transform.children) Copy(ch.m_GameObject, t, map, pairs);
            return g;
        }

#pragma warning disable SYSLIB0050 // NotSerialized is how [NonSerialized] shows on a field
        internal static bool Serialized(FieldInfo f) =>
            !f.IsStatic && !f.IsInitOnly && (f.Attributes & FieldAttributes.NotSerialized) == 0 && !typeof(Delegate).IsAssignableFrom(f.FieldType)
            && (f.IsPublic || f.IsDefined(typeof(SerializeField), true));
#pragma warning restore SYSLIB0050

        internal static IEnumerable<FieldInfo> SerializedFields(Type t)
        {
            for (; t != null && t != typeof(Component) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(All)) if (Serialized(f)) yield return f;
        }

        static void CopyFields(object a, object b, Dictionary<object, object> map, int depth = 0)
        {
            foreach (var f in SerializedFields(a.GetType()))
                if (Copyable(f.FieldType)) f.SetValue(b, CopyValue(f.GetValue(a), map, depth));
        }

        static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
        static bool Copyable(Type t) => t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.IsArray || IsList(t)
            || (t.IsClass && !typeof(Delegate).IsAssignableFrom(t) && t.IsDefined(typeof(SerializableAttribute), false) && !t.IsGenericType);

        static readonly MethodInfo memberwise = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        static object CopyValue(object v, Dictionary<object, object> map, int depth)
        {
            switch (v)
            {
                case null: return null;
                case string _: return v;
                case Object o: return map.TryGetValue(o, out var m) ? m : o;
                case Array a:
                    var na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map, depth), i);
                    return na;
            }
            var t = v.GetType();
            if (t.IsValueType || depth > 6) return v;
            if (IsList(t))
            {
                var l = (IList)Activator.CreateInstance(t);
                foreach (var x in (IList)v) l.Add(CopyValue(x, map, depth));
                return l;
            }
            if (!Copyable(t)) return v;
            var copy = memberwise.Invoke(v, null);
            CopyFields(v, copy, map, depth + 1);
            return copy;
        }
        #endregion

        #region lookups
        internal static IEnumerable<GameObject> Tree(GameObject g, bool activeOnly)
        {
            if (activeOnly && !g.m_Active) yield break;
            yield return g;
            foreach (var t in g.transform.children.ToArray())
                foreach (var x in Tree(t.m_GameObject, activeOnly)) yield return x;
        }

        internal static IEnumerable<GameObject> Live(bool activeOnly) => roots.ToArray().SelectMany(r => Tree(r, activeOnly));

        internal static IEnumerable<Object> FindAll(Type type)
        {
            foreach (var g in Live(true))
            {
                if (type.IsInstanceOfType(g)) yield return g;
                foreach (var c in g.comps.ToArray())
                    if (type.IsInstanceOfType(c) && !(c is Behaviour b && !b.m_Enabled)) yield return c;
            }
        }

        internal static Component InChildren(GameObject g, Type type)
        {
            foreach (var x in Tree(g, true)) { var c = x.GetComponent(type); if (c is not null) return c; }
            return null;
        }

        internal static string Bare(string n) => n.Replace("(Clone)", "").Trim();

        // A path of '/'-separated names; it may start at any level ('/' first: at a root). Loose (screen commands):
        // "(Clone)" ignored, name[i] picks the i-th match, live objects. Strict (GameObject.Find): exact, active only.
        internal static GameObject Resolve(string path, bool loose)
        {
            bool atRoot = path.StartsWith("/");
            var segs = path.Split('/', StringSplitOptions.RemoveEmptyEntries).Select(s =>
            {
                int i = -1, b = s.LastIndexOf('[');
                if (loose && b > 0 && s.EndsWith("]") && int.TryParse(s.Substring(b + 1, s.Length - b - 2), out i)) s = s.Substring(0, b);
                else i = -1;
                return (name: loose ? Bare(s) : s, idx: i);
            }).ToArray();
            if (segs.Length == 0) return null;
            bool Match(GameObject g, string n) => (loose ? Bare(g.m_Name) : g.m_Name) == n;
            var order = Live(!loose).ToList();
            var first = order.Where(g => Match(g, segs[0].name) && (!atRoot || g.transform.parentT is null)).ToList();
            if (segs[0].idx >= 0) first = segs[0].idx < first.Count ? new List<GameObject> { first[segs[0].idx] } : new List<GameObject>();
            IEnumerable<GameObject> Down(GameObject g, int k)
            {
                if (k == segs.Length) { yield return g; yield break; }
                var kids = g.transform.children.Select(t => t.m_GameObject).Where(c => Match(c, segs[k].name) && (loose || c.m_Active)).ToList();
                if (segs[k].idx >= 0) kids = segs[k].idx < kids.Count ? new List<GameObject> { kids[segs[k].idx] } : new List<GameObject>();
                foreach (var c in kids) foreach (var r in Down(c, k + 1)) yield return r;
            }
            var index = new Dictionary<GameObject, int>(ReferenceEqualityComparer.Instance);
            for (int i = 0; i < order.Count; i++) index[order[i]] = i;
            // what is on screen comes before what is hidden, then tree order
            return first.SelectMany(g => Down(g, 1)).OrderBy(g => g.activeInHierarchy ? 0 : 1).ThenBy(g => index.TryGetValue(g, out var i) ? i : int.MaxValue).FirstOrDefault();
        }
        #endregion
    }
}
