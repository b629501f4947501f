/*
 * Code-behind for a user control whose content comes entirely from its XAML; the attributes on the
 * class silence a set of StyleCop readability, maintainability and documentation rules for it.
 */
namespace Strike7
{
    using System.Diagnostics.CodeAnalysis;
    using System.Windows.Controls;
    using System.Windows.Media.Effects;

    using Zalvazo;
    using Zalvazo.ProfileControl;

    using SaiNode.Schema.SD;

    using System.Windows;

    [SuppressMessage("StyleCop.CSharp.ReadabilityRules", "SA1101:PrefixLocalCallsWithThis", Justification = "Useless.")]
    [SuppressMessage("StyleCop.CSharp.ReadabilityRules", "SA1121:UseBuiltInTypeAlias", Justification = "System.xyz types cause it to trip over itself.")]
    [SuppressMessage("StyleCop.CSharp.ReadabilityRules", "SA1124:DoNotUseRegions", Justification = "Not necessarily in use.")]
    [SuppressMessage("StyleCop.CSharp.ReadabilityRules", "SA1314:TypeParameterNamesMustBeginWithT", Justification = "Generic type param drives vs / suns view OCD.")]
    [SuppressMessage("StyleCop.CSharp.ReadabilityRules", "SA1629:DocumentationTextMustEndWithAPeriod", Justification = "I am so OCD.")]
    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1407:ArithmeticExpressionsMustDeclarePrecedence", Justification = "Not a fan of this rule.")]
    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1404:CodeAnalysisSuppressionMustHaveJustification", Justification = "Breaks within this file.")]
    [SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1605:PartialElementDocumentationMustHaveSummary", Justification = "Not sensibly applicable.")]
    [SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1606:PartialElementDocumentationMustHaveSummaryText", Justification = "Not sensibly applicable.")]
    public partial class Name : UserControl
    {
        public Name()
        {
            // Loads the markup and connects its named elements, so nothing declared in the XAML
            // exists on the control until this call has run.
            this.InitializeComponent();
        }
    }
}
