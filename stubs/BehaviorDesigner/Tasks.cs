// Stand-in for the BehaviorDesigner library (not the real library): tasks and shared variables as
// the project's tasks use them. There is no tree runner: a host calls the task's methods.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BehaviorDesigner.Runtime
{
    public abstract class SharedVariable
    {
        public string Name { get; set; }
    }

    public class SharedInt : SharedVariable
    {
        public int Value { get; set; }
    }

    public class SharedFloat : SharedVariable
    {
        public float Value { get; set; }
    }

    /// <summary>The component that owns a tree and its shared variables.</summary>
    public class Behavior : MonoBehaviour
    {
        readonly Dictionary<string, SharedVariable> _variables = new Dictionary<string, SharedVariable>();
        public SharedVariable GetVariable(string name) { return _variables.TryGetValue(name, out var v) ? v : null; }
        public void SetVariable(string name, SharedVariable item) { item.Name = name; _variables[name] = item; }
    }

    public class BehaviorTree : Behavior { }
}

namespace BehaviorDesigner.Runtime.Tasks
{
    public enum TaskStatus { Inactive, Failure, Success, Running }

    public abstract class Task
    {
        public Behavior Owner { get; set; }
        public virtual void OnAwake() { }
        public virtual void OnStart() { }
        public virtual TaskStatus OnUpdate() { return TaskStatus.Success; }
    }

    public abstract class Conditional : Task { }
    public abstract class Action : Task { }

    [AttributeUsage(AttributeTargets.Class)] public sealed class TaskNameAttribute : Attribute { public TaskNameAttribute(string name) { } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class TaskDescriptionAttribute : Attribute { public TaskDescriptionAttribute(string description) { } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class TaskCategoryAttribute : Attribute { public TaskCategoryAttribute(string category) { } }
}
