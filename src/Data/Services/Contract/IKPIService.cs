/*
 * Contract for the KPI report, which counts customers, entities and service providers; listing
 * takes no report type because the KPI type is fixed.
 */
using Models;
using Models.Dto.Dashboard;

namespace Data.Services.Contract
{
    public interface IKPIService
    {
        Task<ResponseModel> GenerateReport(GenerateReportDto req, Guid userId, string? UserId, string? userIdOrParentId, string? adminId, string? tenantId);
        Task<ResponseModel> GetAllReports(Guid userId, int pageNo, int pageSize, int filterBy, string searchTerm);
        Task<ResponseModel> UpdateReportName(UpdateReportDto updateReportDto, Guid userId);
        Task<ResponseModel> DeleteReport(Guid id, Guid userId);
    }
}
