// Stand-in for Behavior Designer's runtime (Opsive package, not available here): shared variables and a tree running its tasks in sequence.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;

namespace BehaviorDesigner.Runtime
{
    public abstract class SharedVariable
    {
        public string Name { get; set; }
        public abstract object GetValue();
        public abstract void SetValue(object value);
        internal SharedVariable Copy() { return (SharedVariable)MemberwiseClone(); }
    }

    public abstract class SharedVariable<T> : SharedVariable
    {
        public T Value { get; set; }
        public override object GetValue() { return Value; }
        public override void SetValue(object value) { Value = value == null ? default(T) : (T)value; }
    }

    public class SharedBool : SharedVariable<bool> { public static implicit operator SharedBool(bool value) { return new SharedBool { Value = value }; } }
    public class SharedFloat : SharedVariable<float> { public static implicit operator SharedFloat(float value) { return new SharedFloat { Value = value }; } }
    public class SharedVector3 : SharedVariable<Vector3> { public static implicit operator SharedVector3(Vector3 value) { return new SharedVector3 { Value = value }; } }
    public class SharedGameObject : SharedVariable<GameObject> { public static implicit operator SharedGameObject(GameObject value) { return new SharedGameObject { Value = value }; } }
    public class SharedTransform : SharedVariable<Transform> { public static implicit operator SharedTransform(Transform value) { return new SharedTransform { Value = value }; } }

    /// <summary>
    /// Holds named variables and a list of tasks run in sequence: a Success moves to the next task, a Failure ends the
    /// pass, and a new pass starts on the next frame. Tasks' SharedVariable fields that carry a Name are bound to the
    /// tree's variable of that name (the first task to bring a name provides the variable).
    /// </summary>
    public class BehaviorTree : MonoBehaviour
    {
        public List<Task> tasks = new List<Task>();

        private Dictionary<string, SharedVariable> m_Variables = new Dictionary<string, SharedVariable>();
        private bool m_Started, m_Awoken, m_Running, m_Entered;
        private int m_Index;

        public void AddTask(Task task)
        {
            task.Owner = this;
            tasks.Add(task);
            if (m_Awoken)
            {
                Bind();
                task.OnAwake();
            }
        }

        public SharedVariable GetVariable(string name)
        {
            SharedVariable variable;
            return m_Variables.TryGetValue(name, out variable) ? variable : null;
        }

        public void SetVariableValue(string name, object value)
        {
            SharedVariable variable = GetVariable(name);
            if (variable == null)
            {
                if (value is bool) variable = new SharedBool();
                else if (value is float) variable = new SharedFloat();
                else if (value is Vector3) variable = new SharedVector3();
                else if (value is Transform) variable = new SharedTransform();
                else if (value == null || value is GameObject) variable = new SharedGameObject();
                else throw new ArgumentException("No shared variable type for " + value.GetType());
                variable.Name = name;
                m_Variables[name] = variable;
                if (m_Awoken)
                    Bind();
            }
            variable.SetValue(value);
        }

        /// <summary>Points every task's named SharedVariable fields at the tree's variables; fills unset ones.</summary>
        public void Bind()
        {
            foreach (Task task in tasks)
            {
                task.Owner = this;
                foreach (FieldInfo field in SharedFields(task))
                {
                    SharedVariable variable = (SharedVariable)field.GetValue(task);
                    if (variable == null)
                        field.SetValue(task, Activator.CreateInstance(field.FieldType));
                    else if (!string.IsNullOrEmpty(variable.Name))
                    {
                        SharedVariable treeVariable = GetVariable(variable.Name);
                        if (treeVariable == null)
                            m_Variables[variable.Name] = variable;
                        else
                            field.SetValue(task, treeVariable);
                    }
                }
            }
        }

        public void EnableBehavior()
        {
            if (m_Running)
                return;
            if (!m_Awoken)
            {
                Bind();
                m_Awoken = true;
                foreach (Task task in tasks.ToArray())
                    task.OnAwake();
            }
            m_Running = true;
            m_Index = 0;
            m_Entered = false;
        }

        public void Restart()
        {
            if (!m_Running)
            {
                EnableBehavior();
                return;
            }
            EndCurrent();
            m_Index = 0;
        }

        private void EndCurrent()
        {
            if (!m_Entered)
                return;
            m_Entered = false;
            tasks[m_Index].OnEnd();
        }

        private static IEnumerable<FieldInfo> SharedFields(Task task)
        {
            foreach (FieldInfo field in task.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                if (typeof(SharedVariable).IsAssignableFrom(field.FieldType))
                    yield return field;
        }

        private void Awake()
        {
            BehaviorTree original = tasks != null && tasks.Count > 0 ? tasks[0].Owner : null;
            if ((object)original == null || original == this)
                return;
            // A copy made by Instantiate still holds the original's tasks and variables: give it its own,
            // with references into the original's hierarchy moved to the same spot in the copy.
            Transform from = original.transform, to = transform;
            while (to != null && from != null && to.name != from.name + "(Clone)")
            {
                from = from.parent;
                to = to.parent;
            }
            Dictionary<SharedVariable, SharedVariable> copies = new Dictionary<SharedVariable, SharedVariable>();
            Func<SharedVariable, SharedVariable> copyOf = v =>
            {
                SharedVariable c;
                if (!copies.TryGetValue(v, out c))
                {
                    copies[v] = c = v.Copy();
                    c.SetValue(MapInto(v.GetValue(), from, to));
                }
                return c;
            };
            Dictionary<string, SharedVariable> variables = new Dictionary<string, SharedVariable>();
            foreach (KeyValuePair<string, SharedVariable> pair in m_Variables)
                variables[pair.Key] = copyOf(pair.Value);
            m_Variables = variables;
            List<Task> copied = new List<Task>();
            foreach (Task task in tasks)
            {
                // Like Unity, only the serialized fields are copied; private state starts fresh.
                Task c = (Task)Activator.CreateInstance(task.GetType());
                for (Type type = c.GetType(); type != typeof(Task); type = type.BaseType)
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (field.IsPublic || field.IsDefined(typeof(SerializeField), false))
                        {
                            object value = field.GetValue(task);
                            SharedVariable variable = value as SharedVariable;
                            field.SetValue(c, variable != null ? copyOf(variable) : MapInto(value, from, to));
                        }
                c.Owner = this;
                copied.Add(c);
            }
            tasks = copied;
            m_Started = m_Awoken = m_Running = m_Entered = false;
            m_Index = 0;
        }

        private static object MapInto(object value, Transform from, Transform to)
        {
            GameObject go = value as GameObject;
            Component component = value as Component;
            if (to == null || (go == null && component == null))
                return value;
            List<int> path = new List<int>();
            for (Transform t = go != null ? go.transform : component.transform; t != from; t = t.parent)
            {
                if (t == null)
                    return value;
                path.Add(t.GetSiblingIndex());
            }
            for (int i = path.Count - 1; i >= 0; i--)
                to = to.GetChild(path[i]);
            if (go != null)
                return to.gameObject;
            Type type = component.GetType();
            return to.gameObject.GetComponents(type)[Array.IndexOf(component.gameObject.GetComponents(type), component)];
        }

        private void Start()
        {
            m_Started = true;
            EnableBehavior();
        }

        private void OnEnable()
        {
            if (m_Started)
                EnableBehavior();
        }

        private void OnDisable()
        {
            if (!m_Running)
                return;
            EndCurrent();
            m_Running = false;
        }

        private void Update()
        {
            if (!m_Running)
                return;
            while (m_Index < tasks.Count)
            {
                Task task = tasks[m_Index];
                if (!m_Entered)
                {
                    m_Entered = true;
                    task.OnStart();
                }
                TaskStatus status = task.OnUpdate();
                // The task may have restarted or stopped the tree meanwhile.
                if (status == TaskStatus.Running || !m_Entered || !m_Running)
                    return;
                m_Entered = false;
                task.OnEnd();
                if (status == TaskStatus.Failure)
                    break;
                m_Index++;
            }
            // This stub always starts a new pass once the list ends or a task fails, while
            // Behavior Designer's tree does so only when its restartWhenComplete option is set.
            m_Index = 0;
        }
    }
}
