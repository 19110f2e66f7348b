/*
 * Builds two reports from the admin's entities, split on IsServiceProvider, and saves each under
 * its own report type through ReportService so they are listed separately.
 */
using Data.Helper;
using Data.Services.Contract.Reports;
using Microsoft.EntityFrameworkCore;
using Models;
using Models.VM;

namespace Data.Services
{
    public class EntityReportService : ReportService, IEntityReportService
    {
        public EntityReportService(AppDbContext db) : base(db)
        {
        }

        public async Task<ResponseModel> GenerateReport(EntityReportVM request, string? adminId, string? userId)
        {
            var rows = await _db.Entities.Where(e => e.AdminId == adminId && !e.IsServiceProvider)
                .Select(e => new { e.Name, e.CreatedAt }).ToListAsync();
            return await SaveReport(userId, ReportTypes.EntityReport, request.ReportName, rows);
        }

        /// <summary>
        /// Only this variant shifts CreatedAt into the caller's zone; GenerateReport returns stored
        /// UTC values unchanged.
        /// </summary>
        public async Task<ResponseModel> GenerateReportServiceProvider(EntityReportVM request, string? userId, string? adminId, string? timezone)
        {
            // An unknown zone id throws here, before any query runs.
            TimeZoneInfo zone = TimezoneHelper.Find(timezone);
            // Rows are loaded first and converted in memory, so ConvertTimeFromUtc runs in .NET
            // rather than being translated into the database query.
            var rows = (await _db.Entities.Where(e => e.AdminId == adminId && e.IsServiceProvider).ToListAsync())
                .Select(e => new { e.Name, CreatedAt = TimeZoneInfo.ConvertTimeFromUtc(e.CreatedAt, zone) }).ToList();
            return await SaveReport(userId, ReportTypes.ServiceProviderReport, request.ReportName, rows);
        }
    }
}
