// Stand-in for WF3's System.Workflow assemblies (System.Workflow.Activities), which neither .NET
// nor Mono ships: only the members that the workflow and its host call. WorkflowInstance runs
// these activities.
using System;
using System.Reflection;
using System.Workflow.ComponentModel;
using System.Workflow.Runtime;

namespace System.Workflow.Activities
{
    /// <summary>
    /// Runs its children in order; the end of it completes the workflow.
    /// </summary>
    public class SequentialWorkflowActivity : CompositeActivity
    {
    }

    /// <summary>
    /// Runs the first branch whose condition holds, and nothing if none holds.
    /// </summary>
    public sealed class IfElseActivity : CompositeActivity
    {
    }

    public sealed class IfElseBranchActivity : CompositeActivity
    {
        /// <summary>
        /// Null holds always.
        /// </summary>
        public ActivityCondition Condition { get; set; }
    }

    /// <summary>
    /// Waits until the first activity of one of its EventDrivenActivity branches receives its
    /// event, then runs the rest of that branch only.
    /// </summary>
    public sealed class ListenActivity : CompositeActivity
    {
    }

    public sealed class EventDrivenActivity : CompositeActivity
    {
    }

    /// <summary>
    /// Waits until the event named EventName of InterfaceType arrives for the workflow instance.
    /// </summary>
    public class HandleExternalEventActivity : Activity
    {
        public string EventName { get; set; }
        public Type InterfaceType { get; set; }

        /// <summary>
        /// Called with the event's arguments when the event arrives.
        /// </summary>
        protected internal virtual void OnInvoked(EventArgs e)
        {
        }
    }

    /// <summary>
    /// Marks an interface whose events ExternalDataExchangeService hands to workflows.
    /// </summary>
    [AttributeUsage(AttributeTargets.Interface)]
    public sealed class ExternalDataExchangeAttribute : Attribute
    {
    }

    public class ExternalDataEventArgs : EventArgs
    {
        public ExternalDataEventArgs(Guid instanceId)
        {
            InstanceId = instanceId;
        }

        /// <summary>
        /// The workflow instance that the event is for.
        /// </summary>
        public Guid InstanceId { get; private set; }
    }

    /// <summary>
    /// Added to a WorkflowRuntime, it hands the events of its services' [ExternalDataExchange]
    /// interfaces to the workflow instances that they name.
    /// </summary>
    public class ExternalDataExchangeService
    {
        internal WorkflowRuntime Runtime { get; set; }

        public void AddService(object service)
        {
            foreach (Type interfaceType in service.GetType().GetInterfaces())
            {
                if (!interfaceType.IsDefined(typeof(ExternalDataExchangeAttribute), false))
                {
                    continue;
                }
                foreach (EventInfo eventInfo in interfaceType.GetEvents())
                {
                    EventSink sink = new EventSink(this, interfaceType, eventInfo.Name);
                    MethodInfo handler = typeof(EventSink).GetMethod("Handle");
                    eventInfo.AddEventHandler(service, Delegate.CreateDelegate(eventInfo.EventHandlerType, sink, handler));
                }
            }
        }

        /// <summary>
        /// Receives one event of one interface and hands it to its workflow instance.
        /// </summary>
        private sealed class EventSink
        {
            private readonly ExternalDataExchangeService exchange;
            private readonly Type interfaceType;
            private readonly string eventName;

            public EventSink(ExternalDataExchangeService exchange, Type interfaceType, string eventName)
            {
                this.exchange = exchange;
                this.interfaceType = interfaceType;
                this.eventName = eventName;
            }

            public void Handle(object sender, ExternalDataEventArgs e)
            {
                exchange.Runtime.Deliver(e.InstanceId, interfaceType, eventName, e);
            }
        }
    }
}
