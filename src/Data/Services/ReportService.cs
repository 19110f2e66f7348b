/*
 * Holds the persistence shared by every report service: derived services query source rows, then
 * call SaveReport to store them as a JSON Report tagged with a type name. Listing filters by owner
 * and that type name, while rename and delete both go through ChangeReport, which only touches
 * reports owned by the given user. The type string written by SaveReport must equal the one
 * callers pass to GetAllReports, or saved reports never appear in listings.
 */
using System.Text.Json;
using Microsoft.EntityFrameworkCore;
using Microsoft.OpenApi.Extensions;
using Models;
using Models.Dto.Dashboard;

namespace Data.Services
{
    public abstract class ReportService
    {
        protected readonly AppDbContext _db;

        protected ReportService(AppDbContext db)
        {
            _db = db;
        }

        /// <summary>
        /// A userId that is not a GUID stores the report under Guid.Empty; an empty name falls back
        /// to the type's display name. The response reads report.Id after saving, so it carries the
        /// key EF assigned.
        /// </summary>
        protected async Task<ResponseModel> SaveReport(string? userId, ReportTypes type, string? reportName, object rows)
        {
            var report = new Report
            {
                UserId = Guid.TryParse(userId, out Guid owner) ? owner : Guid.Empty,
                ReportType = type.GetDisplayName(),
                ReportName = string.IsNullOrEmpty(reportName) ? type.GetDisplayName() : reportName,
                Data = JsonSerializer.Serialize(rows),
                CreatedAt = DateTime.UtcNow
            };
            _db.Reports.Add(report);
            await _db.SaveChangesAsync();
            return new ResponseModel { Title = report.ReportType, StatusCode = 200, Data = new { report.Id, report.ReportName, rows } };
        }

        public async Task<ResponseModel> GetAllReports(Guid userId, string reportType, int pageNo, int pageSize, int filterBy, string searchTerm)
        {
            var query = _db.Reports.Where(r => r.UserId == userId && r.ReportType == reportType);
            // filterBy counts days back from now; 7 keeps reports created in the last week, and
            // zero or less disables the filter.
            if (filterBy > 0)
            {
                DateTime since = DateTime.UtcNow.AddDays(-filterBy);
                query = query.Where(r => r.CreatedAt >= since);
            }
            if (!string.IsNullOrEmpty(searchTerm))
            {
                query = query.Where(r => r.ReportName.Contains(searchTerm));
            }
            // The total is counted before paging, so it covers every match rather than just the
            // current page.
            int totalCount = await query.CountAsync();
            // Pages are 1-based and newest first: pageNo 2 with pageSize 10 skips 10 rows and
            // takes the next 10.
            var reports = await query.OrderByDescending(r => r.CreatedAt).Skip((pageNo - 1) * pageSize).Take(pageSize).ToListAsync();
            return new ResponseModel { Title = reportType, StatusCode = 200, Data = new { totalCount, reports } };
        }

        public Task<ResponseModel> UpdateReportName(UpdateReportDto updateReportDto, Guid userId)
        {
            return ChangeReport(updateReportDto.Id, userId, report => report.ReportName = updateReportDto.ReportName);
        }

        public Task<ResponseModel> DeleteReport(Guid id, Guid userId)
        {
            return ChangeReport(id, userId, report => _db.Reports.Remove(report));
        }

        private async Task<ResponseModel> ChangeReport(Guid id, Guid userId, Action<Report> change)
        {
            // Matching on both id and owner means a report belonging to another user gives the
            // same 404 as a missing one.
            Report? report = await _db.Reports.FirstOrDefaultAsync(r => r.Id == id && r.UserId == userId);
            if (report == null)
            {
                return new ResponseModel { Title = "Report", StatusCode = 404, Errors = "Report not found" };
            }
            // The change only edits or marks the tracked entity; nothing reaches the database
            // until the save below.
            change(report);
            await _db.SaveChangesAsync();
            return new ResponseModel { Title = "Report", StatusCode = 200, Data = report };
        }
    }
}
