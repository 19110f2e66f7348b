/*
 * Handles KPI reports for authenticated callers: generating reports in one or more formats,
 * listing them a page at a time, renaming and deleting, all through the injected IKPIService.
 * Generation reads the caller's id from the NameIdentifier claim, passes it along with the
 * BaseController identity values, and decides success from the returned ReportGenerationData.
 */
using Data.Services.Contract;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Models;
using Models.Dto.Dashboard;
using System.Security.Claims;

namespace EzReferral.Controllers
{
    [Route("api/report")]
    [Authorize]
    public class KPIController : BaseController
    {
        private readonly IKPIService _reportService;

        public KPIController(IKPIService reportService)
        {
            _reportService = reportService;
        }

        [HttpPost("GenerateReport")]
        public async Task<IActionResult> GenerateReport(GenerateReportDto req)
        {
            Guid userId = GetUserIdFromClaimsIdentity(HttpContext.User.Identity as ClaimsIdentity);
            var serviceResponse = await _reportService.GenerateReport(req, userId, UserId, UserIdOrParentId, AdminId, TenantId);

            // The as cast yields null when the service returns null or when its Data is of another
            // type, and both cases fall through to the 400 below.
            ReportGenerationData? report = serviceResponse?.Data as ReportGenerationData;

            // Success needs at least one finished format: for example, formatsDone 0 returns 400
            // even if a base file name was set.
            if (report != null && report.formatsDone > 0)
            {
                return Ok(new ReportGenerationResponse { StatusCode = 200, message = "Reports generated successfully!", BaseName = report.baseFileName ?? string.Empty, GeneratedFiles = report.GeneratedFiles, IsEmailSent = report.IsEmailSent });
            }

            // Every failure gets this same message, whatever the service's actual reason.
            return BadRequest("Invalid format specified");

        }

        [HttpGet("GetReports")]
        public async Task<dynamic> GetAllReports(int pageNo = 1, int pageSize = 10, int filterBy = 0, string searchTerm = "")
        {
            // Unlike the entity and customer-profile listings, no report-type name is passed, so
            // any filtering by type is left to the service.
            ResponseModel req = await _reportService.GetAllReports(Guid.TryParse(UserId, out Guid userId) ? userId : Guid.Empty, pageNo, pageSize, filterBy, searchTerm);
            return StatusCode(req.StatusCode, req);
        }

        [HttpPut("UpdateReportName")]
        public async Task<IActionResult> UpdateReportName(UpdateReportDto updateReportDto)
        {
            ResponseModel req = await _reportService.UpdateReportName(updateReportDto, Guid.TryParse(UserId, out Guid userId) ? userId : Guid.Empty);
            return StatusCode(req.StatusCode, req);
        }

        [HttpDelete("DeleteReport")]
        public async Task<IActionResult> DeleteReport([FromQuery] Guid id)
        {
            ResponseModel req = await _reportService.DeleteReport(id, Guid.TryParse(UserId, out Guid userId) ? userId : Guid.Empty);
            return StatusCode(req.StatusCode, req);
        }

        /// <summary>
        /// Returns Guid.Empty when the NameIdentifier claim is absent or its value does not parse
        /// as a Guid.
        /// </summary>
        private Guid GetUserIdFromClaimsIdentity(ClaimsIdentity identity)
        {
            var userIdClaim = identity.FindFirst(ClaimTypes.NameIdentifier);
            if (userIdClaim != null && Guid.TryParse(userIdClaim.Value, out Guid userId))
            {
                return userId;
            }

            return Guid.Empty;
        }
    }
}
