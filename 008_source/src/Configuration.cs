/*
 * Holds one project's settings: the UI style and palette, the disabled modules, the intent choices
 * and one approval policy per environment. The constructor fills every member, so a new instance
 * has empty lists and all three policies set to AskEveryTime. PolicyFor picks among the three
 * policies by environment.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace TalnoTo.Models
{
    /// <summary>
    /// Per-project settings.
    /// </summary>
    public class Configuration
    {
        /// <summary>
        /// Starts the lists empty so code that reads a new instance can enumerate them without a
        /// null check.
        /// </summary>
        public Configuration()
        {
            Style = "Office 2019 Colorful";
            Palette = string.Empty;
            DisabledModules = new List<string>();
            IntentChoices = new List<string>();
            ProdApprovalPolicy = ApprovalPolicy.AskEveryTime;
            QaApprovalPolicy = ApprovalPolicy.AskEveryTime;
            DevApprovalPolicy = ApprovalPolicy.AskEveryTime;
        }

        /// <summary>Skin name (theme family) and palette name.</summary>
        public string Style { get; set; }
        public string Palette { get; set; }
        public List<string> DisabledModules { get; set; }
        public List<string> IntentChoices { get; set; }

        public ApprovalPolicy ProdApprovalPolicy { get; set; }
        public ApprovalPolicy QaApprovalPolicy { get; set; }
        public ApprovalPolicy DevApprovalPolicy { get; set; }

        /// <summary>
        /// Returns the policy stored for the given environment. For example, QA returns
        /// QaApprovalPolicy.
        /// </summary>
        public ApprovalPolicy PolicyFor(EnvironmentType environment)
        {
            switch (environment)
            {
                case EnvironmentType.Prod:  return ProdApprovalPolicy;
                case EnvironmentType.QA:    return QaApprovalPolicy;
                case EnvironmentType.Dev:   return DevApprovalPolicy;
            }
            // Any environment value outside the three cases gets the production policy.
            return ProdApprovalPolicy;
        }
    }
}
