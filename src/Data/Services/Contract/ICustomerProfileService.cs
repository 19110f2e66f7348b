/*
 * Contract for the customer profile report: generate one from the caller's customers, then list,
 * rename or delete saved reports, each limited to the given user.
 */
using Models;
using Models.Dto.Dashboard;
using Models.VM;

namespace Data.Services.Contract
{
    public interface ICustomerProfileService
    {
        Task<ResponseModel> GenerateReport(CustomerProfileVM request, string? userIdOrParentId, string? userId);
        Task<ResponseModel> GetAllReports(Guid userId, string reportType, int pageNo, int pageSize, int filterBy, string searchTerm);
        Task<ResponseModel> UpdateReportName(UpdateReportDto updateReportDto, Guid userId);
        Task<ResponseModel> DeleteReport(Guid id, Guid userId);
    }
}
