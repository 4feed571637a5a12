// Stand-in for WF3's System.Workflow assemblies (rule conditions and the reading of .rules
// markup), which neither .NET nor Mono ships: only the members that the workflow calls.
using System;
using System.IO;
using System.Linq;
using System.Workflow.ComponentModel;
using System.Workflow.ComponentModel.Compiler;
using System.Workflow.ComponentModel.Serialization;
using System.Xml.Linq;

namespace System.Workflow.Activities.Rules
{
    /// <summary>
    /// Refers by name to a condition in the rule definitions of the workflow that the activity
    /// belongs to.
    /// </summary>
    public class RuleConditionReference : ActivityCondition
    {
        public string ConditionName { get; set; }

        public override bool Evaluate(Activity activity)
        {
            Activity workflow = activity;
            while (workflow.Parent != null)
            {
                workflow = workflow.Parent;
            }
            return RuleDefinitionsReader.EvaluateCondition(workflow, ConditionName);
        }
    }
}

namespace System.Workflow.ComponentModel.Serialization
{
    /// <summary>
    /// Reads the rule definitions that the workflow type embeds as the resource named after its
    /// full name plus ".rules", in WF3's .rules markup. Reads only the expressions that the
    /// project's rules use: ValueEquality of a property of the workflow and a string.
    /// </summary>
    internal static class RuleDefinitionsReader
    {
        private static readonly XNamespace Workflow = "http://schemas.microsoft.com/winfx/2006/xaml/workflow";

        public static bool EvaluateCondition(Activity workflow, string conditionName)
        {
            string resourceName = workflow.GetType().FullName + ".rules";
            XDocument rules;
            using (Stream stream = workflow.GetType().Assembly.GetManifestResourceStream(resourceName))
            {
                if (stream == null)
                {
                    throw new WorkflowValidationFailedException("The workflow embeds no rule definitions named " + resourceName + ".");
                }
                rules = XDocument.Load(stream);
            }
            foreach (XElement condition in rules.Descendants(Workflow + "RuleExpressionCondition"))
            {
                if ((string)condition.Attribute("Name") == conditionName)
                {
                    return (bool)Evaluate(PropertyValue(condition, "Expression"), workflow);
                }
            }
            throw new WorkflowValidationFailedException("No rule condition named " + conditionName + " in " + resourceName + ".");
        }

        /// <summary>
        /// Returns the element that a property element such as CodeBinaryOperatorExpression.Left
        /// holds.
        /// </summary>
        private static XElement PropertyValue(XElement element, string propertyName)
        {
            return element.Element(element.Name.Namespace + (element.Name.LocalName + "." + propertyName)).Elements().Single();
        }

        private static object Evaluate(XElement expression, Activity workflow)
        {
            switch (expression.Name.LocalName)
            {
                case "CodeBinaryOperatorExpression" when (string)expression.Attribute("Operator") == "ValueEquality":
                    return object.Equals(Evaluate(PropertyValue(expression, "Left"), workflow), Evaluate(PropertyValue(expression, "Right"), workflow));
                case "CodePropertyReferenceExpression":
                    object target = Evaluate(PropertyValue(expression, "TargetObject"), workflow);
                    return target.GetType().GetProperty((string)expression.Attribute("PropertyName")).GetValue(target);
                case "CodeThisReferenceExpression":
                    return workflow;
                case "CodePrimitiveExpression":
                    return Evaluate(PropertyValue(expression, "Value"), workflow);
                case "String":
                    return expression.Value;
                default:
                    throw new NotSupportedException("The rules use " + expression.Name.LocalName + ", which this stand-in does not read.");
            }
        }
    }
}
