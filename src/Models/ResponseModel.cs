namespace Models
{
    /// <summary>
    /// Common result returned by the report services: a title, an HTTP-style status code, a payload
    /// on success or an error text on failure.
    /// </summary>
    public class ResponseModel
    {
        public string? Title { get; set; }
        public int StatusCode { get; set; }
        public object? Data { get; set; }
        public string? Errors { get; set; }
    }

    public enum ReportTypes
    {
        KPIReport,
        CustomerProfileReport,
        EntityReport,
        ServiceProviderReport
    }
}
