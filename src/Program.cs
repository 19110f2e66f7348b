/*
 * Boots the API: registers controllers, JWT bearer authentication, a SQLite context and one scoped
 * instance of each report service per request, then ensures the schema exists before serving.
 * Authentication must precede authorization in the pipeline for the claims to be present.
 */
using Data;
using Data.Services;
using Data.Services.Contract;
using Data.Services.Contract.Reports;
using Microsoft.EntityFrameworkCore;

var builder = WebApplication.CreateBuilder(args);

builder.Services.AddControllers();
builder.Services.AddAuthentication().AddJwtBearer();
builder.Services.AddDbContext<AppDbContext>(options => options.UseSqlite(builder.Configuration.GetConnectionString("Default")));
builder.Services.AddScoped<IKPIService, KPIService>();
builder.Services.AddScoped<ICustomerProfileService, CustomerProfileService>();
builder.Services.AddScoped<IEntityReportService, EntityReportService>();

var app = builder.Build();

// A temporary scope is needed because the context is scoped; EnsureCreated builds the tables when
// absent but applies no migrations.
using (var scope = app.Services.CreateScope())
{
    scope.ServiceProvider.GetRequiredService<AppDbContext>().Database.EnsureCreated();
}

app.UseAuthentication();
app.UseAuthorization();
app.MapControllers();

app.Run();
