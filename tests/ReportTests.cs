/*
 * Runs the whole API in memory against a temporary SQLite file and report folder, using a signed
 * bearer token whose claims drive every filter. Each test gets fresh seed data from the
 * constructor, then generates a report, checks its rows, and walks the saved report through
 * listing, renaming and deleting. The helpers Send, OnlyRow and ListRenameDelete assert status
 * codes and return parsed JSON so each test stays a few lines long. Dispose removes the server,
 * database and generated files.
 */
using System.Net.Http.Json;
using System.Text.Json;
using Data;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.IdentityModel.JsonWebTokens;
using Microsoft.IdentityModel.Tokens;
using Xunit;

namespace Tests
{
    public class ReportTests : IDisposable
    {
        /// <summary>
        /// A GUID string, so SaveReport parses it into the report owner and the later listing by
        /// user finds the saved reports.
        /// </summary>
        private const string Owner = "11111111-1111-1111-1111-111111111111";
        private const string Admin = "admin";
        private readonly string _dir = Directory.CreateTempSubdirectory().FullName;
        private readonly WebApplicationFactory<Program> _factory;
        private readonly HttpClient _client;

        public ReportTests()
        {
            // One key both signs the token and is handed to the bearer scheme through
            // configuration, with issuer and audience matching, so the server accepts the token.
            var key = new SymmetricSecurityKey(new byte[32]);
            string bearer = "Authentication:Schemes:Bearer:";
            // Database path and report folder both point into the per-test temporary directory,
            // keeping tests isolated and letting Dispose clean up everything.
            _factory = new WebApplicationFactory<Program>().WithWebHostBuilder(b => b.UseEnvironment("Test")
                .UseSetting("ConnectionStrings:Default", $"Data Source={_dir}/test.db")
                .UseSetting("Reports:Folder", _dir)
                .UseSetting(bearer + "ValidIssuer", "test")
                .UseSetting(bearer + "ValidAudience", "test")
                .UseSetting(bearer + "SigningKeys:0:Issuer", "test")
                .UseSetting(bearer + "SigningKeys:0:Value", Convert.ToBase64String(key.Key)));
            using var scope = _factory.Services.CreateScope();
            var db = scope.ServiceProvider.GetRequiredService<AppDbContext>();
            // Seeds one row per filter: Ann matches the owner, Bob belongs to another owner,
            // Office is a plain entity and Clinic a service provider, so every report should
            // return exactly one row.
            db.AddRange(new Customer { OwnerId = Owner, Name = "Ann" }, new Customer { OwnerId = Admin, Name = "Bob" }, new Entity { AdminId = Admin, Name = "Office" },
                new Entity { AdminId = Admin, Name = "Clinic", IsServiceProvider = true, CreatedAt = new DateTime(2026, 1, 1) });
            db.SaveChanges();
            // UserId, AdminId and Timezone claims feed the base controller; with no ParentId
            // claim, customer filters fall back to UserId.
            string token = new JsonWebTokenHandler().CreateToken(new SecurityTokenDescriptor
            {
                Issuer = "test",
                Audience = "test",
                Claims = new Dictionary<string, object> { ["UserId"] = Owner, ["AdminId"] = Admin, ["Timezone"] = "Asia/Karachi" },
                SigningCredentials = new SigningCredentials(key, SecurityAlgorithms.HmacSha256)
            });
            _client = _factory.CreateClient();
            _client.DefaultRequestHeaders.Authorization = new("Bearer", token);
        }

        /// <summary>
        /// Disposing the factory first shuts down the server before its database file is deleted.
        /// </summary>
        public void Dispose()
        {
            _factory.Dispose();
            Directory.Delete(_dir, true);
        }

        [Fact]
        public async Task KpiReport()
        {
            string generate = "api/report/GenerateReport";
            // A client without the token must be refused with 401.
            Assert.Equal(401, (int)(await _factory.CreateClient().PostAsJsonAsync(generate, new { })).StatusCode);
            // The test expects 400 when only an unsupported format is requested.
            await Send("POST", generate, new { formats = new[] { "pdf" } }, 400);
            // Of csv and pdf only csv is written, so exactly one file name should come back.
            JsonElement body = await Send("POST", generate, new { reportName = "Kpi", formats = new[] { "csv", "pdf" } });
            string file = Assert.Single(body.GetProperty("generatedFiles").EnumerateArray()).GetString()!;
            // Each count is 1 because the seed gives one match per filter: Ann, Office and Clinic.
            Assert.Equal("KPI,Value\nCustomers,1\nEntities,1\nServiceProviders,1\n", File.ReadAllText(Path.Combine(_dir, file)));
            await ListRenameDelete("api/report", "GetReports", "Kpi");
        }

        [Fact]
        public async Task CustomerProfileReport()
        {
            // Only Ann matches, since Bob's owner differs from the token's UserId.
            Assert.Equal("Ann", (await OnlyRow("api/Reports/CustomerProfile/generate-customer-profile?ReportName=Customers")).GetProperty("name").GetString());
            await ListRenameDelete("api/Reports/CustomerProfile", "get-all-reports", "Customers");
        }

        [Fact]
        public async Task EntityAndServiceProviderReports()
        {
            string path = "api/Reports/EntitiesReport";
            Assert.Equal("Office", (await OnlyRow($"{path}/generate-entities-Report?ReportName=Entities")).GetProperty("name").GetString());
            JsonElement provider = await OnlyRow($"{path}/generate-service-provider-Report?ReportName=Providers");
            // The service provider's midnight-UTC CreatedAt comes back shifted five hours by the
            // token's Timezone claim.
            Assert.Equal("Clinic 2026-01-01T05:00:00", $"{provider.GetProperty("name")} {provider.GetProperty("createdAt")}");
            // Both report types come from the same service, so each listing must return only its
            // own type's single report.
            await ListRenameDelete(path, "get-all-reports?isLoadingServiceProvider=false", "Entities");
            await ListRenameDelete(path, "get-all-reports?isLoadingServiceProvider=true", "Providers");
        }

        private async Task<JsonElement> OnlyRow(string url)
        {
            // Generation uses PATCH, and the single row confirms the seed filters.
            return Assert.Single((await Send("PATCH", url)).GetProperty("data").GetProperty("rows").EnumerateArray());
        }

        /// <summary>
        /// Lists the one saved report, checks its name, renames it, confirms a blank name is
        /// rejected, then deletes it twice to see the second call find nothing.
        /// </summary>
        private async Task ListRenameDelete(string path, string list, string name)
        {
            JsonElement report = Assert.Single((await Send("GET", $"{path}/{list}")).GetProperty("data").GetProperty("reports").EnumerateArray());
            Assert.Equal(name, report.GetProperty("reportName").GetString());
            JsonElement id = report.GetProperty("id");
            Assert.Equal("Renamed", (await Send("PUT", $"{path}/UpdateReportName", new { id, reportName = "Renamed" })).GetProperty("data").GetProperty("reportName").GetString());
            // Rejected by the Required check on the new name.
            await Send("PUT", $"{path}/UpdateReportName", new { id, reportName = "" }, 400);
            await Send("DELETE", $"{path}/DeleteReport?id={id}");
            // The report is already gone, so ChangeReport reports 404.
            await Send("DELETE", $"{path}/DeleteReport?id={id}", null, 404);
        }

        private async Task<JsonElement> Send(string method, string url, object? body = null, int expected = 200)
        {
            var response = await _client.SendAsync(new HttpRequestMessage(new HttpMethod(method), url) { Content = body == null ? null : JsonContent.Create(body) });
            Assert.Equal(expected, (int)response.StatusCode);
            // Non-200 calls return a default JsonElement, since callers only assert the status
            // there.
            return expected == 200 ? await response.Content.ReadFromJsonAsync<JsonElement>() : default;
        }
    }
}
