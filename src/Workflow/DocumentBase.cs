using System;
using System.Workflow.Activities;

namespace MIBERA.Workflow.DocumentBase
{
    /// <summary>
    /// The group that a workflow is listed under.
    /// </summary>
    public enum Category
    {
        General
    }

    /// <summary>
    /// The submitted form that travels through the workflow. The host implements it.
    /// </summary>
    public interface IDocument
    {
        /// <summary>
        /// Returns the value that the form posted for the field, or null where it posted none.
        /// </summary>
        string GetFieldValue(string fieldName);

        /// <summary>
        /// Hands the document to an assignee. The e-mail is null where none is known.
        /// </summary>
        void AssignTo(string userName, string displayName, string email, bool allowEditOnForm);
    }

    /// <summary>
    /// The host raises approve and reject through it. The runtime's ExternalDataExchangeService
    /// hands each event to the workflow instance that its arguments name.
    /// </summary>
    [ExternalDataExchange]
    public interface IDocumentService
    {
        event EventHandler<DocumentEventArgs> RaiseApproveDocumentWorkflowEvent;
        event EventHandler<DocumentEventArgs> RaiseRejectDocumentWorkflowEvent;
    }

    public class DocumentEventArgs : ExternalDataEventArgs
    {
        public DocumentEventArgs(Guid instanceId, IDocument document) : base(instanceId)
        {
            Document = document;
        }

        public IDocument Document { get; private set; }
    }
}
