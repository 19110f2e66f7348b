/*
 * Generates the KPI report: three counts are taken from the database, written as files in each
 * requested format, saved as a Report record, and optionally emailed as attachments. Files go to
 * the folder named by the Reports:Folder setting, and mail uses the Smtp settings. The response
 * carries a ReportGenerationData describing the files and whether mail went out, not the saved
 * report. Listing, renaming and deleting come from ReportService, with listing fixed to the KPI
 * type.
 */
using System.Net.Mail;
using System.Text.Json;
using Data.Services.Contract;
using Microsoft.EntityFrameworkCore;
using Microsoft.OpenApi.Extensions;
using Models;
using Models.Dto.Dashboard;

namespace Data.Services
{
    public class KPIService : ReportService, IKPIService
    {
        private readonly IConfiguration _configuration;

        public KPIService(AppDbContext db, IConfiguration configuration) : base(db)
        {
            _configuration = configuration;
        }

        public async Task<ResponseModel> GenerateReport(GenerateReportDto req, Guid userId, string? UserId, string? userIdOrParentId, string? adminId, string? tenantId)
        {
            // Customers are counted by parent or caller id, entities and service providers by
            // admin id, matching the filters of the other two report services.
            var kpis = new Dictionary<string, int>
            {
                ["Customers"] = await _db.Customers.CountAsync(c => c.OwnerId == userIdOrParentId),
                ["Entities"] = await _db.Entities.CountAsync(e => e.AdminId == adminId && !e.IsServiceProvider),
                ["ServiceProviders"] = await _db.Entities.CountAsync(e => e.AdminId == adminId && e.IsServiceProvider)
            };
            string folder = _configuration["Reports:Folder"]!;
            Directory.CreateDirectory(folder);
            // The UTC timestamp to milliseconds makes the base name, so each format's file shares
            // it and differs only by extension.
            var data = new ReportGenerationData { baseFileName = $"KPI_Report_{DateTime.UtcNow:yyyyMMddHHmmssfff}" };
            // Duplicates collapse and unknown formats are skipped silently; for example
            // ["csv","csv","pdf"] writes one csv file and leaves formatsDone at 1.
            foreach (string format in req.Formats.Distinct().Where(f => f is "csv" or "json"))
            {
                string fileName = $"{data.baseFileName}.{format}";
                // CSV is a header plus one line per KPI, such as "Customers,1"; JSON serializes
                // the dictionary as one object keyed by KPI name.
                string content = format == "csv" ? "KPI,Value\n" + string.Concat(kpis.Select(k => $"{k.Key},{k.Value}\n")) : JsonSerializer.Serialize(kpis);
                await File.WriteAllTextAsync(Path.Combine(folder, fileName), content);
                data.GeneratedFiles.Add(fileName);
                data.formatsDone++;
            }
            // With no file written, nothing is saved or emailed, yet the method still returns
            // status 200 with an empty file list.
            if (data.formatsDone > 0)
            {
                // Saved under the UserId claim string; SaveReport's own response is discarded.
                await SaveReport(UserId, ReportTypes.KPIReport, req.ReportName, kpis);
                if (!string.IsNullOrEmpty(req.Email))
                {
                    data.IsEmailSent = await SendEmail(req.Email, folder, data.GeneratedFiles);
                }
            }
            return new ResponseModel { Title = "KPI Report", StatusCode = 200, Data = data };
        }

        public Task<ResponseModel> GetAllReports(Guid userId, int pageNo, int pageSize, int filterBy, string searchTerm)
        {
            return GetAllReports(userId, ReportTypes.KPIReport.GetDisplayName(), pageNo, pageSize, filterBy, searchTerm);
        }

        /// <summary>
        /// Any exception while building or sending mail yields false, so a mail failure never fails
        /// report generation; disposing the message also releases the attached files.
        /// </summary>
        private async Task<bool> SendEmail(string to, string folder, List<string> files)
        {
            try
            {
                using var message = new MailMessage(_configuration["Smtp:From"]!, to, "KPI Report", "The KPI report is attached.");
                files.ForEach(file => message.Attachments.Add(new Attachment(Path.Combine(folder, file))));
                using var client = new SmtpClient(_configuration["Smtp:Host"], _configuration.GetValue<int>("Smtp:Port"));
                await client.SendMailAsync(message);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
