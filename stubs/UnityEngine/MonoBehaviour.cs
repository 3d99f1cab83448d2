// Stand-in for the Unity engine: MonoBehaviour with Invoke and coroutines, and the yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, onEnabled;

        public void Invoke(string methodName, float time) => Player.AddInvoke(this, methodName, time, 0f);
        public void InvokeRepeating(string methodName, float time, float repeatRate) => Player.AddInvoke(this, methodName, time, repeatRate);
        public void CancelInvoke() => Player.invokes.RemoveAll(i => ReferenceEquals(i.owner, this));
        public void CancelInvoke(string methodName) => Player.invokes.RemoveAll(i => ReferenceEquals(i.owner, this) && i.name == methodName);
        public bool IsInvoking() => Player.invokes.Exists(i => ReferenceEquals(i.owner, this));
        public bool IsInvoking(string methodName) => Player.invokes.Exists(i => ReferenceEquals(i.owner, this) && i.name == methodName);

        public Coroutine StartCoroutine(IEnumerator routine) => Player.StartCoroutine(this, routine, null);
        public Coroutine StartCoroutine(string methodName, object value = null) =>
            Player.StartCoroutine(this, Engine.Call(this, methodName, value) as IEnumerator, methodName);
        public void StopCoroutine(string methodName) => Player.StopCoroutines(this, c => c.method == methodName);
        public void StopCoroutine(IEnumerator routine) => Player.StopCoroutines(this, c => ReferenceEquals(c.root, routine));
        public void StopCoroutine(Coroutine routine) => Player.StopCoroutines(this, c => ReferenceEquals(c, routine));
        public void StopAllCoroutines() => Player.StopCoroutines(this, null);
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    /// <summary>
    /// Unity's AsyncOperation also has allowSceneActivation and priority; this stub has only isDone
    /// and progress, and only code inside the assembly can set them.
    /// </summary>
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal string method;
        internal IEnumerator root;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal readonly List<Coroutine> waiters = new List<Coroutine>();
        internal int kind, frame;   // kind: 0 next frame, 1 seconds, 2 end of frame, 3 until ready()
        internal double until;
        internal Func<bool> ready;
        internal bool done;
        internal Coroutine() { }
    }
}
