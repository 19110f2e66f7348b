/*
 * Contract for entity and service provider reports, which share one report store and are told
 * apart by the type string passed when listing.
 */
using Models;
using Models.Dto.Dashboard;
using Models.VM;

namespace Data.Services.Contract.Reports
{
    public interface IEntityReportService
    {
        Task<ResponseModel> GenerateReport(EntityReportVM request, string? adminId, string? userId);
        /// <summary>
        /// Takes userId before adminId, the reverse of GenerateReport, plus a timezone id for
        /// dates.
        /// </summary>
        Task<ResponseModel> GenerateReportServiceProvider(EntityReportVM request, string? userId, string? adminId, string? timezone);
        Task<ResponseModel> GetAllReports(Guid userId, string reportType, int pageNo, int pageSize, int filterBy, string searchTerm);
        Task<ResponseModel> UpdateReportName(UpdateReportDto updateReportDto, Guid userId);
        Task<ResponseModel> DeleteReport(Guid id, Guid userId);
    }
}
