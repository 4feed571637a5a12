using System;
using System.Collections.Generic;
using System.Workflow.Activities;
using System.Workflow.ComponentModel;
using MIBERA.Workflow.DocumentBase;

namespace MIBERA.Workflow.Activities
{
    /// <summary>
    /// Base of the form workflows.
    /// </summary>
    public class SquentialWF : SequentialWorkflowActivity
    {
        public Category Category { get; set; }
    }

    public enum ParameterType
    {
        String
    }

    /// <summary>
    /// A form field that ImportPageActivity copies into the workflow property registered under
    /// the same name.
    /// </summary>
    public class Parameter
    {
        public string Name { get; set; }
        public ParameterType Type { get; set; }

        /// <summary>
        /// Taken where the form posted no value for the field.
        /// </summary>
        public object Value { get; set; }
    }

    /// <summary>
    /// Base of the activities that work on the workflow they belong to. They reach it through
    /// Parent and read and set its properties by their registered names.
    /// </summary>
    public abstract class WorkflowStepActivity : Activity
    {
        protected object GetWorkflowValue(string name)
        {
            Activity workflow = GetWorkflow();
            return workflow.GetValue(GetWorkflowProperty(workflow, name));
        }

        protected void SetWorkflowValue(string name, object value)
        {
            Activity workflow = GetWorkflow();
            workflow.SetValue(GetWorkflowProperty(workflow, name), value);
        }

        protected IDocument GetWorkflowDocument()
        {
            return (IDocument)GetWorkflowValue("Document");
        }

        private Activity GetWorkflow()
        {
            Activity workflow = this;
            while (workflow.Parent != null)
            {
                workflow = workflow.Parent;
            }
            return workflow;
        }

        private static DependencyProperty GetWorkflowProperty(Activity workflow, string name)
        {
            DependencyProperty property = DependencyProperty.FromName(name, workflow.GetType());
            if (property == null)
            {
                throw new InvalidOperationException("The workflow " + workflow.Name + " has no property registered as " + name + ".");
            }
            return property;
        }
    }

    /// <summary>
    /// Copies the fields that the form at FilePath posted with ActionButton into the workflow.
    /// </summary>
    public class ImportPageActivity : WorkflowStepActivity
    {
        public string ActionButton { get; set; }
        public string FilePath { get; set; }
        public List<Parameter> DynamicProperties { get; set; }

        protected override ActivityExecutionStatus Execute(ActivityExecutionContext executionContext)
        {
            IDocument document = GetWorkflowDocument();
            foreach (Parameter parameter in DynamicProperties)
            {
                string posted = document.GetFieldValue(parameter.Name);
                SetWorkflowValue(parameter.Name, posted != null ? posted : parameter.Value);
            }
            return ActivityExecutionStatus.Closed;
        }
    }

    /// <summary>
    /// Hands the workflow's document to one employee.
    /// </summary>
    public class EmployeeActivity : WorkflowStepActivity
    {
        public string EmployeeName { get; set; }
        public string UserEmail { get; set; }
        public string UserName { get; set; }
        public bool AllowEditOnForm { get; set; }

        protected override ActivityExecutionStatus Execute(ActivityExecutionContext executionContext)
        {
            GetWorkflowDocument().AssignTo(UserName, EmployeeName, UserEmail, AllowEditOnForm);
            return ActivityExecutionStatus.Closed;
        }
    }

    /// <summary>
    /// Hands the workflow's document to a position, such as a team, for whoever holds it.
    /// </summary>
    public class PositionActivity : WorkflowStepActivity
    {
        public string Position { get; set; }

        protected override ActivityExecutionStatus Execute(ActivityExecutionContext executionContext)
        {
            GetWorkflowDocument().AssignTo(Position, Position, null, false);
            return ActivityExecutionStatus.Closed;
        }
    }

    /// <summary>
    /// Hands the workflow's document back to the workflow's Initiator.
    /// </summary>
    public class InitiatorActivity : WorkflowStepActivity
    {
        public bool AllowEditOnForm { get; set; }

        protected override ActivityExecutionStatus Execute(ActivityExecutionContext executionContext)
        {
            string initiator = (string)GetWorkflowValue("Initiator");
            GetWorkflowDocument().AssignTo(initiator, initiator, null, AllowEditOnForm);
            return ActivityExecutionStatus.Closed;
        }
    }

    /// <summary>
    /// Waits for an event of IDocumentService; Document takes the event's document when it
    /// arrives.
    /// </summary>
    public abstract class DocumentEventActivity : HandleExternalEventActivity
    {
        public string ActionTitle { get; set; }
        public IDocument Document { get; set; }

        protected override void OnInvoked(EventArgs e)
        {
            Document = ((DocumentEventArgs)e).Document;
        }
    }

    public class ApproveDocumentActivity : DocumentEventActivity
    {
    }

    public class RejectDocumentActivity : DocumentEventActivity
    {
    }
}
