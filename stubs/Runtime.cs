// Stand-in for WF3's System.Workflow assemblies (System.Workflow.Runtime), which neither .NET
// nor Mono ships: only the members that the host calls, and a small synchronous engine that runs
// the activity tree.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Workflow.Activities;
using System.Workflow.ComponentModel;

namespace System.Workflow.Runtime
{
    public class WorkflowEventArgs : EventArgs
    {
        internal WorkflowEventArgs(WorkflowInstance workflowInstance)
        {
            WorkflowInstance = workflowInstance;
        }

        public WorkflowInstance WorkflowInstance { get; private set; }
    }

    public class WorkflowCompletedEventArgs : WorkflowEventArgs
    {
        internal WorkflowCompletedEventArgs(WorkflowInstance workflowInstance, Dictionary<string, object> outputParameters) : base(workflowInstance)
        {
            OutputParameters = outputParameters;
        }

        /// <summary>
        /// The values of the workflow's public properties when it completed, by name.
        /// </summary>
        public Dictionary<string, object> OutputParameters { get; private set; }
    }

    public class WorkflowRuntime
    {
        private readonly Dictionary<Guid, WorkflowInstance> instances = new Dictionary<Guid, WorkflowInstance>();

        public event EventHandler<WorkflowCompletedEventArgs> WorkflowCompleted;
        public event EventHandler<WorkflowEventArgs> WorkflowTerminated;

        /// <summary>
        /// Of the services, the engine uses only an ExternalDataExchangeService: the events that it
        /// receives go to this runtime's instances.
        /// </summary>
        public void AddService(object service)
        {
            // Services other than an ExternalDataExchangeService are ignored in this stub, whereas
            // the WF3 runtime keeps every added service for retrieval through GetService.
            ExternalDataExchangeService exchange = service as ExternalDataExchangeService;
            if (exchange != null)
            {
                exchange.Runtime = this;
            }
        }

        /// <summary>
        /// Creates the workflow and sets its public properties by the names of the arguments.
        /// </summary>
        public WorkflowInstance CreateWorkflow(Type workflowType, Dictionary<string, object> namedArgumentValues, Guid instanceId)
        {
            Activity workflow = (Activity)Activator.CreateInstance(workflowType);
            foreach (KeyValuePair<string, object> argument in namedArgumentValues)
            {
                PropertyInfo property = workflowType.GetProperty(argument.Key);
                if (property == null)
                {
                    throw new ArgumentException("The workflow " + workflowType.Name + " has no property named " + argument.Key + ".");
                }
                property.SetValue(workflow, argument.Value);
            }
            WorkflowInstance instance = new WorkflowInstance(this, instanceId, workflow);
            instances.Add(instanceId, instance);
            return instance;
        }

        internal void Deliver(Guid instanceId, Type interfaceType, string eventName, EventArgs e)
        {
            WorkflowInstance instance;
            if (!instances.TryGetValue(instanceId, out instance))
            {
                throw new InvalidOperationException("No workflow instance " + instanceId + " is running.");
            }
            instance.Deliver(interfaceType, eventName, e);
        }

        internal void Terminate(WorkflowInstance instance)
        {
            instances.Remove(instance.InstanceId);
            if (WorkflowTerminated != null)
            {
                WorkflowTerminated(this, new WorkflowEventArgs(instance));
            }
        }

        internal void Complete(WorkflowInstance instance, Activity workflow)
        {
            instances.Remove(instance.InstanceId);
            Dictionary<string, object> outputParameters = new Dictionary<string, object>();
            foreach (PropertyInfo property in workflow.GetType().GetProperties())
            {
                outputParameters[property.Name] = property.GetValue(workflow);
            }
            if (WorkflowCompleted != null)
            {
                WorkflowCompleted(this, new WorkflowCompletedEventArgs(instance, outputParameters));
            }
        }
    }

    /// <summary>
    /// One run of a workflow. Start, and each event delivered to it, run the tree until it waits
    /// for an event, completes or terminates.
    /// </summary>
    public sealed class WorkflowInstance
    {
        private readonly WorkflowRuntime runtime;
        private readonly Activity workflow;
        private readonly ActivityExecutionContext context = new ActivityExecutionContext();
        /// <summary>
        /// The composites being run, innermost on top, each with the index of its next child.
        /// </summary>
        private readonly Stack<KeyValuePair<CompositeActivity, int>> path = new Stack<KeyValuePair<CompositeActivity, int>>();
        /// <summary>
        /// The activities that wait for an event; the first event for one of them ends the wait.
        /// </summary>
        private readonly List<HandleExternalEventActivity> waiting = new List<HandleExternalEventActivity>();

        internal WorkflowInstance(WorkflowRuntime runtime, Guid instanceId, Activity workflow)
        {
            this.runtime = runtime;
            this.workflow = workflow;
            InstanceId = instanceId;
        }

        public Guid InstanceId { get; private set; }

        /// <summary>
        /// Here Start runs the activity tree on the caller's thread and returns only when the
        /// workflow waits, completes or terminates. The WF3 runtime by default schedules instances
        /// on thread-pool threads, so its Start returns at once.
        /// </summary>
        public void Start()
        {
            path.Push(new KeyValuePair<CompositeActivity, int>((CompositeActivity)workflow, 0));
            Run();
        }

        internal void Deliver(Type interfaceType, string eventName, EventArgs e)
        {
            HandleExternalEventActivity handler = waiting.Find(delegate (HandleExternalEventActivity activity)
            {
                return activity.InterfaceType == interfaceType && activity.EventName == eventName;
            });
            if (handler == null)
            {
                // This stub throws InvalidOperationException for an event the instance is not
                // waiting for. In WF3 the raise fails with EventDeliveryFailedException instead.
                throw new InvalidOperationException("The workflow instance " + InstanceId + " is not waiting for " + eventName + ".");
            }
            waiting.Clear();
            handler.OnInvoked(e);
            if (handler.Parent is EventDrivenActivity)
            {
                path.Push(new KeyValuePair<CompositeActivity, int>(handler.Parent, 1));
            }
            Run();
        }

        private void Run()
        {
            while (path.Count > 0)
            {
                KeyValuePair<CompositeActivity, int> position = path.Pop();
                if (position.Value == position.Key.Activities.Count)
                {
                    continue;
                }
                path.Push(new KeyValuePair<CompositeActivity, int>(position.Key, position.Value + 1));
                Activity activity = position.Key.Activities[position.Value];
                if (activity is TerminateActivity)
                {
                    runtime.Terminate(this);
                    return;
                }
                if (activity is ListenActivity)
                {
                    foreach (EventDrivenActivity branch in ((ListenActivity)activity).Activities)
                    {
                        waiting.Add((HandleExternalEventActivity)branch.Activities[0]);
                    }
                    return;
                }
                if (activity is HandleExternalEventActivity)
                {
                    waiting.Add((HandleExternalEventActivity)activity);
                    return;
                }
                if (activity is IfElseActivity)
                {
                    foreach (IfElseBranchActivity branch in ((IfElseActivity)activity).Activities)
                    {
                        if (branch.Condition == null || branch.Condition.Evaluate(branch))
                        {
                            path.Push(new KeyValuePair<CompositeActivity, int>(branch, 0));
                            break;
                        }
                    }
                }
                else if (activity is CompositeActivity)
                {
                    path.Push(new KeyValuePair<CompositeActivity, int>((CompositeActivity)activity, 0));
                }
                else
                {
                    activity.Execute(context);
                }
            }
            runtime.Complete(this, workflow);
        }
    }
}
