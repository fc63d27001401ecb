namespace Mobile.Core.ViewModels.Reports
{
    /// <summary>
    /// A report a member can open: its title and the page that shows it.
    /// </summary>
    public class ReportDefinition : ObbeTo.ResponseModels.ReportDefinitionReply
    {
    }
}
