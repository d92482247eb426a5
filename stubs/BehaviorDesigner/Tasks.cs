// Stand-in for Behavior Designer's task classes (Opsive package, not available here): the task lifecycle the game's tasks override.
using System;
using System.Collections;
using UnityEngine;

namespace BehaviorDesigner.Runtime.Tasks
{
    public enum TaskStatus { Failure, Success, Running }

    [AttributeUsage(AttributeTargets.Class)]
    public class TaskCategoryAttribute : Attribute
    {
        public TaskCategoryAttribute(string category) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class TaskDescriptionAttribute : Attribute
    {
        public TaskDescriptionAttribute(string description) { }
    }

    /// <summary>One node of a BehaviorTree; the tree calls OnAwake once, then OnStart, OnUpdate each frame while Running, OnEnd.</summary>
    public abstract class Task
    {
        public BehaviorTree Owner { get; internal set; }
        public GameObject gameObject { get { return Owner != null ? Owner.gameObject : null; } }
        public Transform transform { get { return Owner != null ? Owner.transform : null; } }

        public virtual void OnAwake() { }
        public virtual void OnStart() { }
        public virtual TaskStatus OnUpdate() { return TaskStatus.Success; }
        public virtual void OnEnd() { }
        // Nothing pauses a tree here; kept for the tasks that override it.
        public virtual void OnPause(bool paused) { }
        public virtual void OnReset() { }

        public Coroutine StartCoroutine(IEnumerator routine) { return Owner.StartCoroutine(routine); }
        public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
        public GameObject GetDefaultGameObject(GameObject go) { return go == null ? gameObject : go; }
    }

    public abstract class Action : Task { }
}
