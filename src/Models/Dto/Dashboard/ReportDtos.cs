/*
 * Request and response shapes for report generation and renaming, shared by the KPI service and
 * the rename calls of every report service.
 */
using System.ComponentModel.DataAnnotations;

namespace Models.Dto.Dashboard
{
    public class UpdateReportDto
    {
        public Guid Id { get; set; }
        /// <summary>
        /// Required rejects empty strings by default, so a blank new name fails model validation
        /// with 400 before reaching the service.
        /// </summary>
        [Required]
        public string ReportName { get; set; } = string.Empty;
    }

    public class GenerateReportDto
    {
        public string? ReportName { get; set; }
        public List<string> Formats { get; set; } = new();
        public string? Email { get; set; }
    }

    public class ReportGenerationData
    {
        /// <summary>
        /// Counts files actually written, which gates saving and emailing in KPIService.
        /// </summary>
        public int formatsDone { get; set; }
        public string? baseFileName { get; set; }
        public List<string> GeneratedFiles { get; set; } = new();
        public bool IsEmailSent { get; set; }
    }

    public class ReportGenerationResponse
    {
        public int StatusCode { get; set; }
        public string? message { get; set; }
        public string? BaseName { get; set; }
        public List<string>? GeneratedFiles { get; set; }
        public bool IsEmailSent { get; set; }
    }
}
