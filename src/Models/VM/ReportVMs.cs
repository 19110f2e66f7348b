/*
 * Request bodies for the customer and entity reports, each carrying only an optional report name.
 */
namespace Models.VM
{
    public class CustomerProfileVM
    {
        public string? ReportName { get; set; }
    }

    public class EntityReportVM
    {
        public string? ReportName { get; set; }
    }
}
