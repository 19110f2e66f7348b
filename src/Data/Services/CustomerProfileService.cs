/*
 * Builds the customer profile report from customers owned by the parent account, or by the caller
 * when there is none, and saves it through ReportService.
 */
using Data.Services.Contract;
using Microsoft.EntityFrameworkCore;
using Models;
using Models.VM;

namespace Data.Services
{
    public class CustomerProfileService : ReportService, ICustomerProfileService
    {
        public CustomerProfileService(AppDbContext db) : base(db)
        {
        }

        public async Task<ResponseModel> GenerateReport(CustomerProfileVM request, string? userIdOrParentId, string? userId)
        {
            var rows = await _db.Customers.Where(c => c.OwnerId == userIdOrParentId)
                .Select(c => new { c.Name, c.Email, c.CreatedAt }).ToListAsync();
            // The report is owned by userId, not the parent id used to filter, so each sub-user
            // lists only the reports they generated.
            return await SaveReport(userId, ReportTypes.CustomerProfileReport, request.ReportName, rows);
        }
    }
}
