/*
 * Builds a fixed document-approval workflow for an order form. It imports the form's submitted
 * field values, then runs a series of routing decisions in which the chosen branch hands the
 * document to named users and waits on each one for an approve or reject event.
 * InitializeComponent is called once from the constructor; it assembles the whole activity tree
 * from small static factory helpers and then locks the tree against further changes. On most
 * reject paths the document goes back to the initiator and the instance is terminated, while an
 * approve lets the sequence move on. Form values and the document are held in the dependency
 * properties declared on the class.
 */
using System;
using System.Collections.Generic;
using System.Workflow.ComponentModel;
using System.Workflow.ComponentModel.Compiler;
using System.Workflow.ComponentModel.Serialization;
using System.Workflow.ComponentModel.Design;
using System.Workflow.Activities;
using System.Workflow.Activities.Rules;
using MIBERA.Workflow.DocumentBase;
using MIBERA.Workflow.Activities;

namespace MIBERA
{
    /// <summary>
    /// Sequential workflow whose child list is fixed when the object is constructed. The rule
    /// conditions its branches reference are looked up by name. If no branch condition of a
    /// decision holds, that decision runs nothing and the sequence continues with the next step.
    /// </summary>
    public class MyWorkflow : MIBERA.Workflow.Activities.SquentialWF
    {

        #region Activities

        /// <summary>
        /// First step of the sequence; it reads the submitted page, and its dynamic properties
        /// carry the eight form field names, each with an empty string default.
        /// </summary>
        private ImportPageActivity importPageActivity1;
        private PositionActivity positionActivity1;
        private IfElseActivity ifElseActivity1, ifElseActivity2, ifElseActivity4;
        private IfElseBranchActivity ifElseBranchActivity1, ifElseBranchActivity2, ifElseBranchActivity3, ifElseBranchActivity4,
            ifElseBranchActivity5, ifElseBranchActivity6, ifElseBranchActivity9, ifElseBranchActivity10, ifElseBranchActivity11;
        /// <summary>
        /// Each listen waits for whichever of its two event-driven branches receives its event
        /// first, and the losing branch is cancelled.
        /// </summary>
        private ListenActivity listenActivity1, listenActivity2, listenActivity3, listenActivity4, listenActivity5,
            listenActivity6, listenActivity7, listenActivity8, listenActivity9, listenActivity10, listenActivity11,
            listenActivity12, listenActivity14, listenActivity15, listenActivity16;
        /// <summary>
        /// Each of these starts with an approve or reject handler, because an event-driven branch
        /// must begin with an event activity. The activities after that handler run only if its
        /// event wins the listen.
        /// </summary>
        private EventDrivenActivity eventDrivenActivity1, eventDrivenActivity2, eventDrivenActivity3, eventDrivenActivity4,
            eventDrivenActivity5, eventDrivenActivity6, eventDrivenActivity7, eventDrivenActivity8, eventDrivenActivity9,
            eventDrivenActivity10, eventDrivenActivity11, eventDrivenActivity12, eventDrivenActivity13, eventDrivenActivity14,
            eventDrivenActivity15, eventDrivenActivity16, eventDrivenActivity17, eventDrivenActivity18, eventDrivenActivity19,
            eventDrivenActivity20, eventDrivenActivity21, eventDrivenActivity22, eventDrivenActivity23, eventDrivenActivity24,
            eventDrivenActivity27, eventDrivenActivity28, eventDrivenActivity29, eventDrivenActivity30, eventDrivenActivity31,
            eventDrivenActivity32;
        /// <summary>
        /// Each one assigns the document to a single user; the same user appears in several of
        /// these, and each appearance is a separate step.
        /// </summary>
        private EmployeeActivity employeeActivity1, employeeActivity2, employeeActivity3, employeeActivity4, employeeActivity5,
            employeeActivity6, employeeActivity7, employeeActivity8, employeeActivity9, employeeActivity10, employeeActivity11,
            employeeActivity12, employeeActivity13, employeeActivity14, employeeActivity15, employeeActivity16,
            employeeActivity17, employeeActivity18, employeeActivity21, employeeActivity22, employeeActivity23;
        private ApproveDocumentActivity approveDocumentActivity1, approveDocumentActivity2, approveDocumentActivity3,
            approveDocumentActivity4, approveDocumentActivity5, approveDocumentActivity6, approveDocumentActivity7,
            approveDocumentActivity8, approveDocumentActivity9, approveDocumentActivity10, approveDocumentActivity11,
            approveDocumentActivity12, approveDocumentActivity14, approveDocumentActivity15, approveDocumentActivity16;
        private RejectDocumentActivity rejectDocumentActivity1, rejectDocumentActivity2, rejectDocumentActivity3,
            rejectDocumentActivity4, rejectDocumentActivity5, rejectDocumentActivity6, rejectDocumentActivity7,
            rejectDocumentActivity8, rejectDocumentActivity9, rejectDocumentActivity10, rejectDocumentActivity11,
            rejectDocumentActivity12, rejectDocumentActivity14, rejectDocumentActivity15, rejectDocumentActivity16;
        private InitiatorActivity initiatorActivity1, initiatorActivity2, initiatorActivity3, initiatorActivity4,
            initiatorActivity5, initiatorActivity6, initiatorActivity7, initiatorActivity8, initiatorActivity9,
            initiatorActivity10, initiatorActivity11, initiatorActivity12, initiatorActivity13, initiatorActivity14;
        /// <summary>
        /// Each ends the instance straight after a rejection, so no later step of the main sequence
        /// runs.
        /// </summary>
        private TerminateActivity terminateActivity1, terminateActivity2, terminateActivity3, terminateActivity4,
            terminateActivity5, terminateActivity6, terminateActivity7, terminateActivity8, terminateActivity9,
            terminateActivity10, terminateActivity11, terminateActivity12, terminateActivity13;

        #endregion

        #region DependancyProperties

        /// <summary>
        /// The registered name and owner type must match the wrapper property below. The value
        /// lives in the activity's dependency property store, not in a field.
        /// </summary>
        public static DependencyProperty WFInstanceIDProperty = DependencyProperty.Register("WFInstanceID", typeof(System.Guid), typeof(MyWorkflow));
        public Guid WFInstanceID
        {
            get
            {
                return ((Guid)(base.GetValue(MyWorkflow.WFInstanceIDProperty)));
            }
            set
            {
                base.SetValue(MyWorkflow.WFInstanceIDProperty, value);
            }
        }
        public static DependencyProperty InitiatorProperty = DependencyProperty.Register("Initiator", typeof(System.String), typeof(MyWorkflow));
        public String Initiator
        {
            get
            {
                return ((String)(base.GetValue(MyWorkflow.InitiatorProperty)));
            }
            set
            {
                base.SetValue(MyWorkflow.InitiatorProperty, value);
            }
        }
        public static DependencyProperty DocumentProperty = DependencyProperty.Register("Document", typeof(MIBERA.Workflow.DocumentBase.IDocument), typeof(MyWorkflow));        
        public IDocument Document
        {
            get
            {
                return ((IDocument)(base.GetValue(MyWorkflow.DocumentProperty)));
            }
            set
            {
                base.SetValue(MyWorkflow.DocumentProperty, value);
            }
        }
        /// <summary>
        /// This property and the seven that follow use the same names as the parameters the import
        /// step declares, and all of them are typed as string.
        /// </summary>
        public static DependencyProperty ctrlProductlistValueProperty = DependencyProperty.Register("ctrlProductlistValue", typeof(System.String), typeof(MyWorkflow));
        public String ctrlProductlistValue
        {
            get
            {
                return ((String)(base.GetValue(MyWorkflow.ctrlProductlistValueProperty)));
            }
            set
            {
                base.SetValue(MyWorkflow.ctrlProductlistValueProperty, value);
            }
        }
        public static DependencyProperty ctrlProductlistTextProperty = DependencyProperty.Register("ctrlProductlistText", typeof(System.String), typeof(MyWorkflow));
        public String ctrlProductlistText
        {
            get
            {
                return ((String)(base.GetValue(MyWorkflow.ctrlProductlistTextProperty)));
            }
            set
            {
                base.SetValue(MyWorkflow.ctrlProductlistTextProperty, value);
            }
        }
        public static DependencyProperty chkDeleteProperty = DependencyProperty.Register("chkDelete", typeof(System.String), typeof(MyWorkflow));
        public String chkDelete
        {
            get
            {
                return ((String)(base.GetValue(MyWorkflow.chkDeleteProperty)));
            }
            set
            {
                base.SetValue(MyWorkflow.chkDeleteProperty, value);
            }
        }
        public static DependencyProperty wfTextBoxOnly15237Property = DependencyProperty.Register("wfTextBoxOnly15237", typeof(System.String), typeof(MyWorkflow));
        public String wfTextBoxOnly15237
        {
            get
            {
                return ((String)(base.GetValue(MyWorkflow.wfTextBoxOnly15237Property)));
            }
            set
            {
                base.SetValue(MyWorkflow.wfTextBoxOnly15237Property, value);
            }
        }
        public static DependencyProperty wfTextBoxOnly15236Property = DependencyProperty.Register("wfTextBoxOnly15236", typeof(System.String), typeof(MyWorkflow));
        public String wfTextBoxOnly15236
        {
            get
            {
                return ((String)(base.GetValue(MyWorkflow.wfTextBoxOnly15236Property)));
            }
            set
            {
                base.SetValue(MyWorkflow.wfTextBoxOnly15236Property, value);
            }
        }
        public static DependencyProperty wfTextBoxOnly15235Property = DependencyProperty.Register("wfTextBoxOnly15235", typeof(System.String), typeof(MyWorkflow));
        public String wfTextBoxOnly15235
        {
            get
            {
                return ((String)(base.GetValue(MyWorkflow.wfTextBoxOnly15235Property)));
            }
            set
            {
                base.SetValue(MyWorkflow.wfTextBoxOnly15235Property, value);
            }
        }
        public static DependencyProperty wfTextBoxOnly15234Property = DependencyProperty.Register("wfTextBoxOnly15234", typeof(System.String), typeof(MyWorkflow));
        public String wfTextBoxOnly15234
        {
            get
            {
                return ((String)(base.GetValue(MyWorkflow.wfTextBoxOnly15234Property)));
            }
            set
            {
                base.SetValue(MyWorkflow.wfTextBoxOnly15234Property, value);
            }
        }
        public static DependencyProperty wfTextBoxOnly15233Property = DependencyProperty.Register("wfTextBoxOnly15233", typeof(System.String), typeof(MyWorkflow));
        public String wfTextBoxOnly15233
        {
            get
            {
                return ((String)(base.GetValue(MyWorkflow.wfTextBoxOnly15233Property)));
            }
            set
            {
                base.SetValue(MyWorkflow.wfTextBoxOnly15233Property, value);
            }
        }

        #endregion

        /// <summary>
        /// Rebuilds the tree on every construction, so each workflow object gets its own activity
        /// instances.
        /// </summary>
        public MyWorkflow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Nesting is built inside-out: each listen and its event branches are created before the
        /// if-else branch that contains them. Only the eight top-level steps are added to the
        /// workflow itself, in execution order. Children can be added only while
        /// CanModifyActivities is true, and setting it false at the end freezes the tree. The first
        /// two decisions pair each user with a listen that waits for that user's answer. The third
        /// decision only assigns users without waiting, and the final step runs after whichever
        /// branch was taken.
        /// </summary>
        private void InitializeComponent()
        {
            base.CanModifyActivities = true;

            // Form import
            List<MIBERA.Workflow.Activities.Parameter> dynamicProperties = new List<MIBERA.Workflow.Activities.Parameter>();
            dynamicProperties.Add(CreateParameter("wfTextBoxOnly15233"));
            dynamicProperties.Add(CreateParameter("wfTextBoxOnly15234"));
            dynamicProperties.Add(CreateParameter("wfTextBoxOnly15235"));
            dynamicProperties.Add(CreateParameter("wfTextBoxOnly15236"));
            dynamicProperties.Add(CreateParameter("wfTextBoxOnly15237"));
            dynamicProperties.Add(CreateParameter("chkDelete"));
            dynamicProperties.Add(CreateParameter("ctrlProductlistText"));
            dynamicProperties.Add(CreateParameter("ctrlProductlistValue"));
            importPageActivity1 = new ImportPageActivity();
            importPageActivity1.ActionButton = "btnSubmit";
            importPageActivity1.DynamicProperties = dynamicProperties;
            importPageActivity1.FilePath = "C:\\inetpub\\wwwroot\\Workflow\\web\\userforms\\SampleOrders.aspx";
            SetName(importPageActivity1, "importPageActivity1");

            // First decision, branch 1
            approveDocumentActivity6 = CreateApproveActivity("approveDocumentActivity6");
            rejectDocumentActivity6 = CreateRejectActivity("rejectDocumentActivity6");
            initiatorActivity6 = CreateInitiatorActivity("initiatorActivity6");
            terminateActivity6 = CreateTerminateActivity("terminateActivity6");
            eventDrivenActivity11 = Compose(new EventDrivenActivity(), "eventDrivenActivity11", approveDocumentActivity6);
            eventDrivenActivity12 = Compose(new EventDrivenActivity(), "eventDrivenActivity12", rejectDocumentActivity6, initiatorActivity6, terminateActivity6);
            listenActivity6 = Compose(new ListenActivity(), "listenActivity6", eventDrivenActivity11, eventDrivenActivity12);

            approveDocumentActivity4 = CreateApproveActivity("approveDocumentActivity4");
            employeeActivity1 = CreateEmployeeActivity("employeeActivity1", "Employee A", "employee.a@company.example", "EMPLOYEEA", true);
            rejectDocumentActivity4 = CreateRejectActivity("rejectDocumentActivity4");
            initiatorActivity4 = CreateInitiatorActivity("initiatorActivity4");
            terminateActivity4 = CreateTerminateActivity("terminateActivity4");
            eventDrivenActivity7 = Compose(new EventDrivenActivity(), "eventDrivenActivity7", approveDocumentActivity4, employeeActivity1, listenActivity6);
            eventDrivenActivity8 = Compose(new EventDrivenActivity(), "eventDrivenActivity8", rejectDocumentActivity4, initiatorActivity4, terminateActivity4);
            listenActivity4 = Compose(new ListenActivity(), "listenActivity4", eventDrivenActivity7, eventDrivenActivity8);

            approveDocumentActivity15 = CreateApproveActivity("approveDocumentActivity15");
            rejectDocumentActivity15 = CreateRejectActivity("rejectDocumentActivity15");
            initiatorActivity14 = CreateInitiatorActivity("initiatorActivity14");
            terminateActivity13 = CreateTerminateActivity("terminateActivity13");
            eventDrivenActivity29 = Compose(new EventDrivenActivity(), "eventDrivenActivity29", approveDocumentActivity15);
            eventDrivenActivity30 = Compose(new EventDrivenActivity(), "eventDrivenActivity30", rejectDocumentActivity15, initiatorActivity14, terminateActivity13);
            listenActivity15 = Compose(new ListenActivity(), "listenActivity15", eventDrivenActivity29, eventDrivenActivity30);

            approveDocumentActivity1 = CreateApproveActivity("approveDocumentActivity1");
            rejectDocumentActivity1 = CreateRejectActivity("rejectDocumentActivity1");
            initiatorActivity1 = CreateInitiatorActivity("initiatorActivity1");
            terminateActivity1 = CreateTerminateActivity("terminateActivity1");
            eventDrivenActivity1 = Compose(new EventDrivenActivity(), "eventDrivenActivity1", approveDocumentActivity1);
            eventDrivenActivity2 = Compose(new EventDrivenActivity(), "eventDrivenActivity2", rejectDocumentActivity1, initiatorActivity1, terminateActivity1);
            listenActivity1 = Compose(new ListenActivity(), "listenActivity1", eventDrivenActivity1, eventDrivenActivity2);

            employeeActivity5 = CreateEmployeeActivity("employeeActivity5", "Employee F", "employee.f@company.example", "EMPLOYEEF", true);
            employeeActivity22 = CreateEmployeeActivity("employeeActivity22", "Employee J", "employee.j@company.example", "EMPLOYEEJ", false);
            employeeActivity2 = CreateEmployeeActivity("employeeActivity2", "Employee D", "employee.d@company.example", "EMPLOYEED", true);
            ifElseBranchActivity1 = CreateBranch("ifElseBranchActivity1", "Condition4",
                employeeActivity5, listenActivity4, employeeActivity22, listenActivity15, employeeActivity2, listenActivity1);

            // First decision, branch 2
            approveDocumentActivity14 = CreateApproveActivity("approveDocumentActivity14");
            rejectDocumentActivity14 = CreateRejectActivity("rejectDocumentActivity14");
            eventDrivenActivity27 = Compose(new EventDrivenActivity(), "eventDrivenActivity27", approveDocumentActivity14);
            eventDrivenActivity28 = Compose(new EventDrivenActivity(), "eventDrivenActivity28", rejectDocumentActivity14);
            listenActivity14 = Compose(new ListenActivity(), "listenActivity14", eventDrivenActivity27, eventDrivenActivity28);

            approveDocumentActivity5 = CreateApproveActivity("approveDocumentActivity5");
            rejectDocumentActivity5 = CreateRejectActivity("rejectDocumentActivity5");
            initiatorActivity5 = CreateInitiatorActivity("initiatorActivity5");
            terminateActivity5 = CreateTerminateActivity("terminateActivity5");
            eventDrivenActivity9 = Compose(new EventDrivenActivity(), "eventDrivenActivity9", approveDocumentActivity5);
            eventDrivenActivity10 = Compose(new EventDrivenActivity(), "eventDrivenActivity10", rejectDocumentActivity5, initiatorActivity5, terminateActivity5);
            listenActivity5 = Compose(new ListenActivity(), "listenActivity5", eventDrivenActivity9, eventDrivenActivity10);

            approveDocumentActivity10 = CreateApproveActivity("approveDocumentActivity10");
            rejectDocumentActivity10 = CreateRejectActivity("rejectDocumentActivity10");
            initiatorActivity10 = CreateInitiatorActivity("initiatorActivity10");
            terminateActivity10 = CreateTerminateActivity("terminateActivity10");
            eventDrivenActivity21 = Compose(new EventDrivenActivity(), "eventDrivenActivity21", approveDocumentActivity10);
            eventDrivenActivity22 = Compose(new EventDrivenActivity(), "eventDrivenActivity22", rejectDocumentActivity10, initiatorActivity10, terminateActivity10);
            listenActivity11 = Compose(new ListenActivity(), "listenActivity11", eventDrivenActivity21, eventDrivenActivity22);

            employeeActivity21 = CreateEmployeeActivity("employeeActivity21", "Employee K", "employee.k@company.example", "EMPLOYEEK", false);
            employeeActivity6 = CreateEmployeeActivity("employeeActivity6", "Employee J", "employee.j@company.example", "EMPLOYEEJ", true);
            employeeActivity17 = CreateEmployeeActivity("employeeActivity17", "Employee D", "employee.d@company.example", "EMPLOYEED", false);
            ifElseBranchActivity2 = CreateBranch("ifElseBranchActivity2", "Condition5",
                employeeActivity21, listenActivity14, employeeActivity6, listenActivity5, employeeActivity17, listenActivity11);

            // First decision, branch 3
            approveDocumentActivity8 = CreateApproveActivity("approveDocumentActivity8");
            rejectDocumentActivity8 = CreateRejectActivity("rejectDocumentActivity8");
            initiatorActivity9 = CreateInitiatorActivity("initiatorActivity9");
            terminateActivity8 = CreateTerminateActivity("terminateActivity8");
            eventDrivenActivity15 = Compose(new EventDrivenActivity(), "eventDrivenActivity15", approveDocumentActivity8);
            eventDrivenActivity16 = Compose(new EventDrivenActivity(), "eventDrivenActivity16", rejectDocumentActivity8, initiatorActivity9, terminateActivity8);
            listenActivity8 = Compose(new ListenActivity(), "listenActivity8", eventDrivenActivity15, eventDrivenActivity16);

            approveDocumentActivity16 = CreateApproveActivity("approveDocumentActivity16");
            rejectDocumentActivity16 = CreateRejectActivity("rejectDocumentActivity16");
            eventDrivenActivity31 = Compose(new EventDrivenActivity(), "eventDrivenActivity31", approveDocumentActivity16);
            eventDrivenActivity32 = Compose(new EventDrivenActivity(), "eventDrivenActivity32", rejectDocumentActivity16);
            listenActivity16 = Compose(new ListenActivity(), "listenActivity16", eventDrivenActivity31, eventDrivenActivity32);

            approveDocumentActivity9 = CreateApproveActivity("approveDocumentActivity9");
            rejectDocumentActivity9 = CreateRejectActivity("rejectDocumentActivity9");
            initiatorActivity11 = CreateInitiatorActivity("initiatorActivity11");
            terminateActivity9 = CreateTerminateActivity("terminateActivity9");
            eventDrivenActivity17 = Compose(new EventDrivenActivity(), "eventDrivenActivity17", approveDocumentActivity9);
            eventDrivenActivity18 = Compose(new EventDrivenActivity(), "eventDrivenActivity18", rejectDocumentActivity9, initiatorActivity11, terminateActivity9);
            listenActivity9 = Compose(new ListenActivity(), "listenActivity9", eventDrivenActivity17, eventDrivenActivity18);

            employeeActivity14 = CreateEmployeeActivity("employeeActivity14", "Employee B", "employee.b@company.example", "EMPLOYEEB", false);
            employeeActivity23 = CreateEmployeeActivity("employeeActivity23", "Employee I", "employee.i@company.example", "EMPLOYEEI", false);
            employeeActivity15 = CreateEmployeeActivity("employeeActivity15", "Employee H", "employee.h@company.example", "EMPLOYEEH", false);
            ifElseBranchActivity5 = CreateBranch("ifElseBranchActivity5", "Condition6",
                employeeActivity14, listenActivity8, employeeActivity23, listenActivity16, employeeActivity15, listenActivity9);

            ifElseActivity1 = Compose(new IfElseActivity(), "ifElseActivity1", ifElseBranchActivity1, ifElseBranchActivity2, ifElseBranchActivity5);

            // Review step
            employeeActivity3 = CreateEmployeeActivity("employeeActivity3", "Employee L", "employee.l@company.example", "EMPLOYEEL", true);

            approveDocumentActivity2 = CreateApproveActivity("approveDocumentActivity2");
            rejectDocumentActivity2 = CreateRejectActivity("rejectDocumentActivity2");
            initiatorActivity2 = CreateInitiatorActivity("initiatorActivity2");
            terminateActivity2 = CreateTerminateActivity("terminateActivity2");
            eventDrivenActivity3 = Compose(new EventDrivenActivity(), "eventDrivenActivity3", approveDocumentActivity2);
            eventDrivenActivity4 = Compose(new EventDrivenActivity(), "eventDrivenActivity4", rejectDocumentActivity2, initiatorActivity2, terminateActivity2);
            listenActivity2 = Compose(new ListenActivity(), "listenActivity2", eventDrivenActivity3, eventDrivenActivity4);

            // Second decision, branch 1
            approveDocumentActivity3 = CreateApproveActivity("approveDocumentActivity3");
            rejectDocumentActivity3 = CreateRejectActivity("rejectDocumentActivity3");
            initiatorActivity3 = CreateInitiatorActivity("initiatorActivity3");
            terminateActivity3 = CreateTerminateActivity("terminateActivity3");
            eventDrivenActivity5 = Compose(new EventDrivenActivity(), "eventDrivenActivity5", approveDocumentActivity3);
            eventDrivenActivity6 = Compose(new EventDrivenActivity(), "eventDrivenActivity6", rejectDocumentActivity3, initiatorActivity3, terminateActivity3);
            listenActivity3 = Compose(new ListenActivity(), "listenActivity3", eventDrivenActivity5, eventDrivenActivity6);

            approveDocumentActivity7 = CreateApproveActivity("approveDocumentActivity7");
            rejectDocumentActivity7 = CreateRejectActivity("rejectDocumentActivity7");
            initiatorActivity8 = CreateInitiatorActivity("initiatorActivity8");
            terminateActivity7 = CreateTerminateActivity("terminateActivity7");
            eventDrivenActivity13 = Compose(new EventDrivenActivity(), "eventDrivenActivity13", approveDocumentActivity7);
            eventDrivenActivity14 = Compose(new EventDrivenActivity(), "eventDrivenActivity14", rejectDocumentActivity7, initiatorActivity8, terminateActivity7);
            listenActivity7 = Compose(new ListenActivity(), "listenActivity7", eventDrivenActivity13, eventDrivenActivity14);

            employeeActivity4 = CreateEmployeeActivity("employeeActivity4", "Employee E", "employee.e@company.example", "EMPLOYEEE", true);
            employeeActivity13 = CreateEmployeeActivity("employeeActivity13", "Employee G", "employee.g@company.example", "EMPLOYEEG", false);
            ifElseBranchActivity9 = CreateBranch("ifElseBranchActivity9", "Condition4",
                employeeActivity4, listenActivity3, employeeActivity13, listenActivity7);

            // Second decision, branch 2
            approveDocumentActivity11 = CreateApproveActivity("approveDocumentActivity11");
            rejectDocumentActivity11 = CreateRejectActivity("rejectDocumentActivity11");
            initiatorActivity12 = CreateInitiatorActivity("initiatorActivity12");
            terminateActivity11 = CreateTerminateActivity("terminateActivity11");
            eventDrivenActivity19 = Compose(new EventDrivenActivity(), "eventDrivenActivity19", approveDocumentActivity11);
            eventDrivenActivity20 = Compose(new EventDrivenActivity(), "eventDrivenActivity20", rejectDocumentActivity11, initiatorActivity12, terminateActivity11);
            listenActivity10 = Compose(new ListenActivity(), "listenActivity10", eventDrivenActivity19, eventDrivenActivity20);

            employeeActivity18 = CreateEmployeeActivity("employeeActivity18", "Employee E", "employee.e@company.example", "EMPLOYEEE", false);
            ifElseBranchActivity10 = CreateBranch("ifElseBranchActivity10", "Condition8", employeeActivity18, listenActivity10);

            // Second decision, branch 3
            approveDocumentActivity12 = CreateApproveActivity("approveDocumentActivity12");
            rejectDocumentActivity12 = CreateRejectActivity("rejectDocumentActivity12");
            initiatorActivity13 = CreateInitiatorActivity("initiatorActivity13");
            terminateActivity12 = CreateTerminateActivity("terminateActivity12");
            eventDrivenActivity23 = Compose(new EventDrivenActivity(), "eventDrivenActivity23", approveDocumentActivity12);
            eventDrivenActivity24 = Compose(new EventDrivenActivity(), "eventDrivenActivity24", rejectDocumentActivity12, initiatorActivity13, terminateActivity12);
            listenActivity12 = Compose(new ListenActivity(), "listenActivity12", eventDrivenActivity23, eventDrivenActivity24);

            positionActivity1 = new PositionActivity();
            SetName(positionActivity1, "positionActivity1");
            positionActivity1.Position = "41-Logistic team";
            ifElseBranchActivity11 = CreateBranch("ifElseBranchActivity11", "Condition7", positionActivity1, listenActivity12);

            ifElseActivity4 = Compose(new IfElseActivity(), "ifElseActivity4", ifElseBranchActivity9, ifElseBranchActivity10, ifElseBranchActivity11);

            // Back to the initiator
            initiatorActivity7 = CreateInitiatorActivity("initiatorActivity7");
            initiatorActivity7.AllowEditOnForm = true;

            // Third decision
            employeeActivity8 = CreateEmployeeActivity("employeeActivity8", "Employee F", "employee.f@company.example", "EMPLOYEEF", false);
            employeeActivity7 = CreateEmployeeActivity("employeeActivity7", "Employee A", "employee.a@company.example", "EMPLOYEEA", false);
            employeeActivity12 = CreateEmployeeActivity("employeeActivity12", "Employee E", "employee.e@company.example", "EMPLOYEEE", false);
            employeeActivity10 = CreateEmployeeActivity("employeeActivity10", "Employee D", "employee.d@company.example", "EMPLOYEED", false);
            ifElseBranchActivity3 = CreateBranch("ifElseBranchActivity3", "Condition4",
                employeeActivity8, employeeActivity7, employeeActivity12, employeeActivity10);

            employeeActivity9 = CreateEmployeeActivity("employeeActivity9", "Employee C", "employee.c@company.example", "EMPLOYEEC", false);
            ifElseBranchActivity4 = CreateBranch("ifElseBranchActivity4", "Condition8", employeeActivity9);

            employeeActivity16 = CreateEmployeeActivity("employeeActivity16", "Employee B", "employee.b@company.example", "EMPLOYEEB", false);
            ifElseBranchActivity6 = CreateBranch("ifElseBranchActivity6", "Condition7", employeeActivity16);

            ifElseActivity2 = Compose(new IfElseActivity(), "ifElseActivity2", ifElseBranchActivity3, ifElseBranchActivity4, ifElseBranchActivity6);

            // Final step
            employeeActivity11 = CreateEmployeeActivity("employeeActivity11", "Employee L", "employee.l@company.example", "EMPLOYEEL", false);

            base.Activities.Add(importPageActivity1);
            base.Activities.Add(ifElseActivity1);
            base.Activities.Add(employeeActivity3);
            base.Activities.Add(listenActivity2);
            base.Activities.Add(ifElseActivity4);
            base.Activities.Add(initiatorActivity7);
            base.Activities.Add(ifElseActivity2);
            base.Activities.Add(employeeActivity11);
            base.Category = MIBERA.Workflow.DocumentBase.Category.General;
            base.Name = "MyWorkflow";
            base.CanModifyActivities = false;
        }

        private static void SetName(Activity activity, string name)
        {
            activity.Name = name;
        }

        /// <summary>
        /// Adds the children in the given order, which is the order a sequence-type composite runs
        /// them, and then names the composite. Returning the same instance typed as T lets callers
        /// assign it to a typed field without a cast. An empty children array yields a named
        /// composite with no children.
        /// </summary>
        private static T Compose<T>(T composite, string name, params Activity[] children) where T : CompositeActivity
        {
            foreach (Activity child in children)
            {
                composite.Activities.Add(child);
            }
            composite.Name = name;
            return composite;
        }

        /// <summary>
        /// The branch runs only if the named rule condition evaluates true, and an IfElseActivity
        /// takes the first true branch from left to right. Condition names such as Condition4 are
        /// reused across all three decisions, so those branches share one test.
        /// </summary>
        private static IfElseBranchActivity CreateBranch(string name, string conditionName, params Activity[] children)
        {
            IfElseBranchActivity branch = new IfElseBranchActivity();
            RuleConditionReference condition = new RuleConditionReference();
            condition.ConditionName = conditionName;
            branch.Condition = condition;
            return Compose(branch, name, children);
        }

        /// <summary>
        /// EventName must name an event on IDocumentService, the interface the handler listens on.
        /// A name that is not on that interface fails workflow validation.
        /// </summary>
        private static void SetupDocumentEvent(HandleExternalEventActivity activity, string eventName, string name)
        {
            activity.EventName = eventName;
            activity.InterfaceType = typeof(IDocumentService);
            activity.Name = name;
        }

        /// <summary>
        /// The approve and reject factories differ only in type, action title and event name; both
        /// leave Document null.
        /// </summary>
        private static ApproveDocumentActivity CreateApproveActivity(string name)
        {
            ApproveDocumentActivity activity = new ApproveDocumentActivity();
            activity.ActionTitle = "Approve";
            activity.Document = null;
            SetupDocumentEvent(activity, "RaiseApproveDocumentWorkflowEvent", name);
            return activity;
        }

        private static RejectDocumentActivity CreateRejectActivity(string name)
        {
            RejectDocumentActivity activity = new RejectDocumentActivity();
            activity.ActionTitle = "Reject";
            activity.Document = null;
            SetupDocumentEvent(activity, "RaiseRejectDocumentWorkflowEvent", name);
            return activity;
        }

        private static InitiatorActivity CreateInitiatorActivity(string name)
        {
            InitiatorActivity activity = new InitiatorActivity();
            SetName(activity, name);
            return activity;
        }

        private static TerminateActivity CreateTerminateActivity(string name)
        {
            TerminateActivity activity = new TerminateActivity();
            activity.Name = name;
            return activity;
        }

        /// <summary>
        /// When allowEditOnForm is false, the property is left untouched, so it keeps the
        /// activity's own default instead of being set explicitly.
        /// </summary>
        private static EmployeeActivity CreateEmployeeActivity(string name, string employeeName, string userEmail, string userName, bool allowEditOnForm)
        {
            EmployeeActivity activity = new EmployeeActivity();
            if (allowEditOnForm)
            {
                activity.AllowEditOnForm = true;
            }
            activity.EmployeeName = employeeName;
            SetName(activity, name);
            activity.UserEmail = userEmail;
            activity.UserName = userName;
            return activity;
        }

        /// <summary>
        /// Every form parameter is declared as a string with an empty initial value, whatever the
        /// field's control type; for example, the delete checkbox is passed as a string too.
        /// </summary>
        private static MIBERA.Workflow.Activities.Parameter CreateParameter(string name)
        {
            MIBERA.Workflow.Activities.Parameter parameter = new MIBERA.Workflow.Activities.Parameter();
            parameter.Name = name;
            parameter.Type = ParameterType.String;
            parameter.Value = "";
            return parameter;
        }
    }
}
