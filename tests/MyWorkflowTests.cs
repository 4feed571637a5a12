/*
 * Runs MyWorkflow in a real WorkflowRuntime, with the test class standing in as both the document
 * the workflow reads and the event source it listens to. Start puts the product into the fields,
 * registers this object with an ExternalDataExchangeService, hooks completion and termination into
 * the log, and starts one instance under a fixed id. Raise then fires approve or reject events in
 * the given order against that id. Each test then compares the log, or the output parameters left
 * by completion.
 */
using System;
using System.Collections.Generic;
using System.Workflow.Activities;
using System.Workflow.Runtime;
using MIBERA;
using MIBERA.Workflow.DocumentBase;
using Xunit;

namespace OrderWorkflow.Tests
{
    /// <summary>
    /// Runs MyWorkflow as the host does. The log holds each hand-over (user name, and "may edit"
    /// where the form may be edited), each event raised, and how the workflow ended.
    /// </summary>
    public class MyWorkflowTests : IDocument, IDocumentService
    {
        private readonly List<string> log = new List<string>();
        /// <summary>
        /// Field values the workflow reads through GetFieldValue, keyed by control name.
        /// </summary>
        private readonly Dictionary<string, string> fields = new Dictionary<string, string>();
        private readonly Guid instanceId = Guid.NewGuid();
        /// <summary>
        /// Set only by the WorkflowCompleted handler, so it stays null after a termination.
        /// </summary>
        private Dictionary<string, object> outputs;

        /// <summary>
        /// The workflow can listen for these because Start registers this object with the exchange
        /// service; only Raise fires them.
        /// </summary>
        public event EventHandler<DocumentEventArgs> RaiseApproveDocumentWorkflowEvent;
        public event EventHandler<DocumentEventArgs> RaiseRejectDocumentWorkflowEvent;

        string IDocument.GetFieldValue(string fieldName)
        {
            string value;
            // A missing key gives null rather than an exception.
            return fields.TryGetValue(fieldName, out value) ? value : null;
        }

        void IDocument.AssignTo(string userName, string displayName, string email, bool allowEditOnForm)
        {
            log.Add(allowEditOnForm ? userName + " may edit" : userName);
        }

        private void Start(string product)
        {
            // Start(null) stores null here, which GetFieldValue then hands to the workflow as the
            // product.
            fields["ctrlProductlistValue"] = product;
            WorkflowRuntime runtime = new WorkflowRuntime();
            ExternalDataExchangeService exchange = new ExternalDataExchangeService();
            runtime.AddService(exchange);
            exchange.AddService(this);
            runtime.WorkflowCompleted += delegate (object sender, WorkflowCompletedEventArgs e)
            {
                log.Add("completed");
                outputs = e.OutputParameters;
            };
            runtime.WorkflowTerminated += delegate (object sender, WorkflowEventArgs e)
            {
                log.Add("terminated");
            };
            Dictionary<string, object> arguments = new Dictionary<string, object>();
            arguments.Add("Initiator", "INITIATOR");
            // The same Guid is the instance id, so the DocumentEventArgs that Raise builds from it
            // reach this instance.
            arguments.Add("WFInstanceID", instanceId);
            arguments.Add("Document", this);
            runtime.CreateWorkflow(typeof(MyWorkflow), arguments, instanceId).Start();
        }

        private void Raise(params string[] events)
        {
            foreach (string name in events)
            {
                // The name is logged before the event is raised, so it appears even when raising
                // throws, as the last test expects.
                log.Add(name);
                // Any name other than "approve" raises the reject event.
                EventHandler<DocumentEventArgs> handler = name == "approve" ? RaiseApproveDocumentWorkflowEvent : RaiseRejectDocumentWorkflowEvent;
                // When the instance is not waiting for this event, the call throws
                // InvalidOperationException, which the last test relies on.
                handler(this, new DocumentEventArgs(instanceId, this));
            }
        }

        [Fact]
        public void ImportCopiesPostedFieldsAndEmptiesTheOthers()
        {
            fields["wfTextBoxOnly15233"] = "Ten chairs";
            fields["ctrlProductlistText"] = "Chairs";
            // Posts no product, so no decision hands over: only the review waits.
            Start(null);
            Raise("approve");

            Assert.Equal("completed", log[log.Count - 1]);
            Assert.Equal("Ten chairs", outputs["wfTextBoxOnly15233"]);
            Assert.Equal("Chairs", outputs["ctrlProductlistText"]);
            Assert.Equal("", outputs["ctrlProductlistValue"]);
            Assert.Equal("", outputs["chkDelete"]);
            Assert.Equal(instanceId, outputs["WFInstanceID"]);
        }

        [Fact]
        public void ProductOneApprovedAtEveryStepTakesTheFirstBranchesAndCompletes()
        {
            Start("1");
            Raise("approve", "approve", "approve", "approve", "approve", "approve", "approve");

            // Each approval moves to the next hand-over; after the seventh, the initiator gets the
            // form to edit and five more users are handed it before completion.
            Assert.Equal(new string[] { "EMPLOYEEF may edit", "approve", "EMPLOYEEA may edit", "approve", "EMPLOYEEJ", "approve",
                "EMPLOYEED may edit", "approve", "EMPLOYEEL may edit", "approve", "EMPLOYEEE may edit", "approve", "EMPLOYEEG", "approve",
                "INITIATOR may edit", "EMPLOYEEF", "EMPLOYEEA", "EMPLOYEEE", "EMPLOYEED", "EMPLOYEEL", "completed" }, log);
        }

        [Fact]
        public void RejectionHandsBackToTheInitiatorAndTerminates()
        {
            Start("1");
            Raise("approve", "reject");

            // A reject at the second step hands back to the initiator without edit and ends in
            // termination, not completion.
            Assert.Equal(new string[] { "EMPLOYEEF may edit", "approve", "EMPLOYEEA may edit", "reject", "INITIATOR", "terminated" }, log);
        }

        [Fact]
        public void ProductTwoGoesOnAfterRejectionAtEmployeeKAndSkipsTheLaterDecisions()
        {
            Start("2");
            Raise("reject", "approve", "approve", "approve");

            // For product "2", a reject at the first step still goes on to EMPLOYEEJ.
            Assert.Equal(new string[] { "EMPLOYEEK", "reject", "EMPLOYEEJ may edit", "approve", "EMPLOYEED", "approve",
                "EMPLOYEEL may edit", "approve", "INITIATOR may edit", "EMPLOYEEL", "completed" }, log);
        }

        [Fact]
        public void ProductFourSkipsTheFirstDecisionAndGoesToTheLogisticTeamThenEmployeeB()
        {
            Start("4");
            Raise("approve", "approve");

            Assert.Equal(new string[] { "EMPLOYEEL may edit", "approve", "41-Logistic team", "approve",
                "INITIATOR may edit", "EMPLOYEEB", "EMPLOYEEL", "completed" }, log);
        }

        [Fact]
        public void ProductFiveTakesTheCondition8Branches()
        {
            Start("5");
            Raise("approve", "approve");

            Assert.Equal(new string[] { "EMPLOYEEL may edit", "approve", "EMPLOYEEE", "approve",
                "INITIATOR may edit", "EMPLOYEEC", "EMPLOYEEL", "completed" }, log);
        }

        [Fact]
        public void EventIsRefusedWhenTheWorkflowWaitsForNone()
        {
            Start("1");
            Raise("reject");

            // Once terminated, the instance takes no more events, so this approve throws and is
            // the last entry in the log.
            Assert.Throws<InvalidOperationException>(delegate { Raise("approve"); });
            Assert.Equal(new string[] { "EMPLOYEEF may edit", "reject", "INITIATOR", "terminated", "approve" }, log);
        }
    }
}
