/*
 * Exposes the caller's JWT claims to derived API controllers as nullable strings, each null when
 * the token lacks that claim.
 */
using Microsoft.AspNetCore.Mvc;

namespace EzReferral.Controllers
{
    [ApiController]
    public abstract class BaseController : ControllerBase
    {
        protected string? UserId => User.FindFirst("UserId")?.Value;
        /// <summary>
        /// Falls back to UserId when the token has no ParentId claim.
        /// </summary>
        protected string? UserIdOrParentId => User.FindFirst("ParentId")?.Value ?? UserId;
        protected string? AdminId => User.FindFirst("AdminId")?.Value;
        protected string? TenantId => User.FindFirst("TenantId")?.Value;
        protected string? Timezone => User.FindFirst("Timezone")?.Value;
    }
}
