// Stand-in for WF3's System.Workflow assemblies (System.Workflow.ComponentModel), which neither
// .NET nor Mono ships: only the members that the workflow and its host call.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;

namespace System.Workflow.ComponentModel
{
    /// <summary>
    /// A property that an activity type registers under a name, read and set through
    /// DependencyObject.
    /// </summary>
    public sealed class DependencyProperty
    {
        private static readonly List<DependencyProperty> registered = new List<DependencyProperty>();

        private DependencyProperty(string name, Type propertyType, Type ownerType)
        {
            Name = name;
            PropertyType = propertyType;
            OwnerType = ownerType;
        }

        public string Name { get; private set; }
        public Type PropertyType { get; private set; }
        public Type OwnerType { get; private set; }

        public static DependencyProperty Register(string name, Type propertyType, Type ownerType)
        {
            DependencyProperty property = new DependencyProperty(name, propertyType, ownerType);
            lock (registered)
            {
                registered.Add(property);
            }
            return property;
        }

        /// <summary>
        /// Finds the property registered under the name by the owner type or one of its bases;
        /// null where none is.
        /// </summary>
        public static DependencyProperty FromName(string propertyName, Type ownerType)
        {
            for (Type type = ownerType; type != null; type = type.BaseType)
            {
                RuntimeHelpers.RunClassConstructor(type.TypeHandle);
            }
            lock (registered)
            {
                foreach (DependencyProperty property in registered)
                {
                    if (property.Name == propertyName && property.OwnerType.IsAssignableFrom(ownerType))
                    {
                        return property;
                    }
                }
            }
            return null;
        }
    }

    public class DependencyObject
    {
        private readonly Dictionary<DependencyProperty, object> values = new Dictionary<DependencyProperty, object>();

        /// <summary>
        /// An unset property reads as its type's default, so an unset Guid is Guid.Empty.
        /// </summary>
        public object GetValue(DependencyProperty dependencyProperty)
        {
            object value;
            if (values.TryGetValue(dependencyProperty, out value))
            {
                return value;
            }
            return dependencyProperty.PropertyType.IsValueType ? Activator.CreateInstance(dependencyProperty.PropertyType) : null;
        }

        public void SetValue(DependencyProperty dependencyProperty, object value)
        {
            values[dependencyProperty] = value;
        }
    }

    public enum ActivityExecutionStatus
    {
        Closed
    }

    /// <summary>
    /// Handed to Activity.Execute by the engine.
    /// </summary>
    public sealed class ActivityExecutionContext
    {
        internal ActivityExecutionContext()
        {
        }
    }

    public class Activity : DependencyObject
    {
        public string Name { get; set; }
        public CompositeActivity Parent { get; internal set; }

        /// <summary>
        /// Runs a leaf activity; the engine calls it when the activity's turn comes.
        /// </summary>
        protected internal virtual ActivityExecutionStatus Execute(ActivityExecutionContext executionContext)
        {
            return ActivityExecutionStatus.Closed;
        }
    }

    public class ActivityCollection : Collection<Activity>
    {
        private readonly CompositeActivity owner;

        internal ActivityCollection(CompositeActivity owner)
        {
            this.owner = owner;
        }

        protected override void InsertItem(int index, Activity item)
        {
            item.Parent = owner;
            base.InsertItem(index, item);
        }
    }

    public class CompositeActivity : Activity
    {
        public CompositeActivity()
        {
            Activities = new ActivityCollection(this);
        }

        public ActivityCollection Activities { get; private set; }
        public bool CanModifyActivities { get; set; }
    }

    public abstract class ActivityCondition : DependencyObject
    {
        /// <summary>
        /// Tells whether the condition holds for the activity that it belongs to.
        /// </summary>
        public abstract bool Evaluate(Activity activity);
    }

    /// <summary>
    /// Ends the workflow instance as terminated when its turn comes.
    /// </summary>
    public sealed class TerminateActivity : Activity
    {
    }
}

namespace System.Workflow.ComponentModel.Compiler
{
    /// <summary>
    /// Thrown where the workflow refers to something that it does not define, such as a rule
    /// condition.
    /// </summary>
    public class WorkflowValidationFailedException : Exception
    {
        public WorkflowValidationFailedException(string message) : base(message)
        {
        }
    }
}

namespace System.Workflow.ComponentModel.Design
{
    /// <summary>
    /// Designers are not needed to run a workflow; this only lets the namespace resolve.
    /// </summary>
    internal static class NoDesigners
    {
    }
}
