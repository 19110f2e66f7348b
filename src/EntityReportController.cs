/*
 * Serves two kinds of entity reports over HTTP, plain entity reports and service-provider reports,
 * and also pages, renames and deletes them through the injected IEntityReportService. The two
 * generate actions share one request model but call different service methods. They also pass the
 * BaseController identity values in a different order: AdminId then UserId for entities, and
 * UserId then AdminId plus Timezone for service providers. Listing uses a flag to pick which of
 * the two report types to return, while renaming and deleting go through the same service calls
 * for both kinds.
 */
using Data.Helper;
using Data.Services;
using Data.Services.Contract;
using Data.Services.Contract.Reports;
using Microsoft.AspNetCore.Http.HttpResults;
using Microsoft.AspNetCore.Mvc;
using Microsoft.OpenApi.Extensions;
using Models;
using Models.Dto.Dashboard;
using Models.VM;

namespace EzReferral.Controllers
{
    [Route("api/Reports/EntitiesReport")]
    public class EntityReportController : BaseController
    {
        private readonly IEntityReportService _entityReportService;

        public EntityReportController(IEntityReportService entityReportService)
        {
            _entityReportService = entityReportService;
        }

        [HttpPatch("generate-entities-Report")]
        public async Task<IActionResult> GenerateEntities([FromQuery] EntityReportVM request)
        {
            try
            {
                // The argument order here is AdminId, UserId, the reverse of the service-provider
                // call below, so swapping them would give the service the wrong identities.
                ResponseModel serviceResponse = await _entityReportService.GenerateReport(request, AdminId, UserId);
                return Ok(new ResponseModel() { Title = serviceResponse.Title, StatusCode = 200, Data = serviceResponse.Data });
            }
            catch (Exception ex)
            {
                // Failures become HTTP 400 with StatusCode 500 in the body, and the Title reads
                // Customer Profile even for entity reports.
                return BadRequest(new ResponseModel() { Title = "Customer Profile", StatusCode = 500, Errors = ex.Message });
            }

        }

        [HttpPatch("generate-service-provider-Report")]
        public async Task<IActionResult> GenerateServiceProviders([FromQuery] EntityReportVM request)
        {
            try
            {
                // Only this action passes the caller's Timezone on to the service.
                ResponseModel serviceResponse = await _entityReportService.GenerateReportServiceProvider(request, UserId, AdminId, Timezone);
                return Ok(new ResponseModel() { Title = serviceResponse.Title, StatusCode = 200, Data = serviceResponse.Data });
            }
            catch (Exception ex)
            {
                return BadRequest(new ResponseModel() { Title = "Customer Profile", StatusCode = 500, Errors = ex.Message });
            }

        }

        [HttpGet("get-all-reports")]
        public async Task<dynamic> GetAllReports(bool isLoadingServiceProvider, int pageNo = 1, int pageSize = 10, int filterBy = 0, string searchTerm = "")
        {
            // The flag picks the display name the service filters on: true lists
            // ServiceProviderReport entries, false lists EntityReport entries.
            ReportTypes type = isLoadingServiceProvider
                ? ReportTypes.ServiceProviderReport
                : ReportTypes.EntityReport;

            ResponseModel req = await _entityReportService.GetAllReports(
                Guid.TryParse(UserId, out Guid userId) ? userId : Guid.Empty,
                type.GetDisplayName(),
                pageNo,
                pageSize,
                filterBy,
                searchTerm
            );
            return StatusCode(req.StatusCode, req);
        }

        [HttpPut("UpdateReportName")]
        public async Task<IActionResult> UpdateReportName(UpdateReportDto updateReportDto)
        {
            ResponseModel req = await _entityReportService.UpdateReportName(updateReportDto, Guid.TryParse(UserId, out Guid userId) ? userId : Guid.Empty);
            return StatusCode(req.StatusCode, req);
        }

        [HttpDelete("DeleteReport")]
        public async Task<IActionResult> DeleteReport([FromQuery] Guid id)
        {
            ResponseModel req = await _entityReportService.DeleteReport(id, Guid.TryParse(UserId, out Guid userId) ? userId : Guid.Empty);
            return StatusCode(req.StatusCode, req);
        }
    }
}
