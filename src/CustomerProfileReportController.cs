/*
 * Exposes HTTP endpoints for customer-profile reports: generating one, listing them a page at a
 * time, renaming and deleting. Each action passes its inputs, with the caller identity values from
 * BaseController, to the injected ICustomerProfileService and turns the ResponseModel it returns
 * into an HTTP result. Listing, renaming and deleting use the service's StatusCode as the HTTP
 * status, while generation builds its own reply.
 */
using Data.Services.Contract;
using Microsoft.AspNetCore.Http.HttpResults;
using Microsoft.AspNetCore.Mvc;
using Microsoft.OpenApi.Extensions;
using Models;
using Models.Dto.Dashboard;
using Models.VM;
using System.Security.Claims;

namespace EzReferral.Controllers
{
    [Route("api/Reports/CustomerProfile")]
    public class CustomerProfileReportController : BaseController
    {
        private readonly ICustomerProfileService _customerProfileService;

        public CustomerProfileReportController(ICustomerProfileService customerProfileService)
        {
            _customerProfileService = customerProfileService;
        }

        /// <summary>
        /// Only Title and Data from the service reply are copied into the 200 response, so any
        /// status or errors the service sets there are dropped.
        /// </summary>
        [HttpPatch("generate-customer-profile")]
        public async Task<IActionResult> GenerateCustomerProfile([FromQuery] CustomerProfileVM request)
        {
            try
            {
                ResponseModel serviceResponse = await _customerProfileService.GenerateReport(request, UserIdOrParentId, UserId);
                return Ok(new ResponseModel() { Title = serviceResponse.Title, StatusCode = 200, Data = serviceResponse.Data });
            }
            catch (Exception ex)
            {
                // Any exception becomes an HTTP 400 whose body carries StatusCode 500 and the
                // exception message.
                return BadRequest(new ResponseModel() { Title = "Customer Profile", StatusCode = 500, Errors = ex.Message });
            }

        }

        [HttpGet("get-all-reports")]
        public async Task<dynamic> GetAllReports(int pageNo = 1, int pageSize = 10, int filterBy = 0, string searchTerm = "")
        {
            // The report type's display name is the key that limits the list to customer-profile
            // reports.
            // An unparseable UserId is sent as Guid.Empty instead of being rejected.
            ResponseModel req = await _customerProfileService.GetAllReports(Guid.TryParse(UserId, out Guid userId) ? userId : Guid.Empty, ReportTypes.CustomerProfileReport.GetDisplayName(), pageNo, pageSize, filterBy, searchTerm);
            // The whole ResponseModel is the body and its StatusCode becomes the HTTP status, so
            // the service decides success or failure.
            return StatusCode(req.StatusCode, req);
        }

        [HttpPut("UpdateReportName")]
        public async Task<IActionResult> UpdateReportName(UpdateReportDto updateReportDto)
        {
            ResponseModel req = await _customerProfileService.UpdateReportName(updateReportDto, Guid.TryParse(UserId, out Guid userId) ? userId : Guid.Empty);
            return StatusCode(req.StatusCode, req);
        }

        [HttpDelete("DeleteReport")]
        public async Task<IActionResult> DeleteReport([FromQuery] Guid id)
        {
            // The report id is read from the query string, as in DeleteReport?id= followed by the
            // Guid.
            ResponseModel req = await _customerProfileService.DeleteReport(id, Guid.TryParse(UserId, out Guid userId) ? userId : Guid.Empty);
            return StatusCode(req.StatusCode, req);
        }
    }
}
