/*
 * Reads an initiator and field=value pairs from the command line, wraps the pairs in a PostedForm,
 * and starts a MyWorkflow instance whose Initiator, WFInstanceID and Document properties come from
 * them. DocumentService is registered with the runtime's ExternalDataExchangeService, so its
 * Approve and Reject calls raise events that reach the instance named by instanceId. Each line of
 * standard input becomes one such call. The completed and terminated handlers set the flag that
 * ends the input loop.
 */
using System;
using System.Collections.Generic;
using System.Workflow.Activities;
using System.Workflow.Runtime;
using MIBERA;
using MIBERA.Workflow.DocumentBase;

namespace OrderWorkflow.Example
{
    /// <summary>
    /// Does the web server's part for MyWorkflow: takes the initiator and the posted form from the
    /// arguments, starts the workflow, then raises approve or reject for each line of standard
    /// input until the workflow completes or terminates.
    /// </summary>
    public static class Program
    {
        private const string Usage = "usage: example INITIATOR [field=value ...], then approve or reject lines on standard input";

        public static int Main(string[] args)
        {
            if (args.Length == 0)
            {
                Console.Error.WriteLine(Usage);
                // Exit code 2 marks a usage error. Any run that got as far as starting the
                // workflow returns 0, whether or not the workflow finished.
                return 2;
            }
            Dictionary<string, string> fields = new Dictionary<string, string>();
            // Starts at 1 because args[0] is the initiator. A repeated field name keeps its last
            // value, since the indexer overwrites the earlier one.
            for (int i = 1; i < args.Length; i++)
            {
                // Only the first '=' splits the argument, so "note=a=b" gives field note with
                // value "a=b", and "=x" gives an empty field name.
                int separator = args[i].IndexOf('=');
                if (separator < 0)
                {
                    Console.Error.WriteLine(Usage);
                    return 2;
                }
                fields[args[i].Substring(0, separator)] = args[i].Substring(separator + 1);
            }

            PostedForm document = new PostedForm(fields);
            DocumentService service = new DocumentService();
            WorkflowRuntime runtime = new WorkflowRuntime();
            ExternalDataExchangeService exchange = new ExternalDataExchangeService();
            runtime.AddService(exchange);
            // Registering the service with the exchange subscribes to both of its events. Without
            // that, Approve and Reject would invoke events that have no handler.
            exchange.AddService(service);
            // Either handler below sets this flag and the input loop tests it. It stays false
            // while the workflow waits for an event.
            bool finished = false;
            runtime.WorkflowCompleted += delegate (object sender, WorkflowCompletedEventArgs e)
            {
                Console.WriteLine("Workflow completed.");
                finished = true;
            };
            runtime.WorkflowTerminated += delegate (object sender, WorkflowEventArgs e)
            {
                Console.WriteLine("Workflow terminated.");
                finished = true;
            };

            // The same id keys the instance in the runtime and goes into every DocumentEventArgs,
            // which is how Approve and Reject reach this instance.
            Guid instanceId = Guid.NewGuid();
            Dictionary<string, object> arguments = new Dictionary<string, object>();
            arguments.Add("Initiator", args[0]);
            arguments.Add("WFInstanceID", instanceId);
            arguments.Add("Document", document);
            // Start runs the workflow until it first waits, completes or terminates. If it
            // completes at once, finished is already true and no input is read.
            runtime.CreateWorkflow(typeof(MyWorkflow), arguments, instanceId).Start();

            string line;
            // The loop stops at end of input, when ReadLine returns null, or once a handler has
            // set finished.
            while (!finished && (line = Console.ReadLine()) != null)
            {
                try
                {
                    // Commands match after trimming and are case-sensitive, so " approve " works
                    // but "Approve" does not.
                    if (line.Trim() == "approve")
                    {
                        service.Approve(instanceId, document);
                    }
                    else if (line.Trim() == "reject")
                    {
                        service.Reject(instanceId, document);
                    }
                    else
                    {
                        Console.WriteLine("Unknown command '" + line + "': type approve or reject.");
                    }
                }
                catch (InvalidOperationException e)
                {
                    // An event the instance is not waiting for, or an id the runtime no longer
                    // holds, arrives as an InvalidOperationException, and the loop goes on
                    // reading.
                    Console.WriteLine("Refused: " + e.Message);
                }
            }
            if (!finished)
            {
                Console.WriteLine("Input ended while the workflow waits for approve or reject.");
            }
            return 0;
        }
    }

    /// <summary>
    /// The posted form, printing each hand-over as it happens.
    /// </summary>
    public class PostedForm : IDocument
    {
        private readonly Dictionary<string, string> fields;

        public PostedForm(Dictionary<string, string> fields)
        {
            // The dictionary is kept, not copied, so later changes to it show through
            // GetFieldValue.
            this.fields = fields;
        }

        public string GetFieldValue(string fieldName)
        {
            string value;
            // A field the form did not post yields null, which lets ImportPageActivity fall back
            // to the parameter's Value.
            return fields.TryGetValue(fieldName, out value) ? value : null;
        }

        public void AssignTo(string userName, string displayName, string email, bool allowEditOnForm)
        {
            // A null email, as PositionActivity and InitiatorActivity pass, drops the e-mail part.
            // For example, PositionActivity with Position "Sales" prints "Handed to Sales (Sales),
            // read only".
            Console.WriteLine("Handed to " + displayName + " (" + userName + (email != null ? ", " + email : "") + "), "
                + (allowEditOnForm ? "may edit the form" : "read only"));
        }
    }

    /// <summary>
    /// Raises the workflow's approve and reject events.
    /// </summary>
    public class DocumentService : IDocumentService
    {
        public event EventHandler<DocumentEventArgs> RaiseApproveDocumentWorkflowEvent;
        public event EventHandler<DocumentEventArgs> RaiseRejectDocumentWorkflowEvent;

        public void Approve(Guid instanceId, IDocument document)
        {
            // The subscriber is the exchange's sink, which passes the event to the runtime by the
            // id in the arguments. The waiting activity then stores the document in its Document
            // property.
            RaiseApproveDocumentWorkflowEvent(this, new DocumentEventArgs(instanceId, document));
        }

        public void Reject(Guid instanceId, IDocument document)
        {
            RaiseRejectDocumentWorkflowEvent(this, new DocumentEventArgs(instanceId, document));
        }
    }
}
