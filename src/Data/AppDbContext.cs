/*
 * Defines the EF Core context and its three tables: customers and entities are the source rows
 * that reports filter by owner or admin id, and Report keeps each generated result with its rows
 * serialized as JSON.
 */
using Microsoft.EntityFrameworkCore;

namespace Data
{
    public class AppDbContext : DbContext
    {
        public AppDbContext(DbContextOptions<AppDbContext> options) : base(options)
        {
        }

        public DbSet<Customer> Customers => Set<Customer>();
        public DbSet<Entity> Entities => Set<Entity>();
        public DbSet<Report> Reports => Set<Report>();
    }

    public class Customer
    {
        public int Id { get; set; }
        public string? OwnerId { get; set; }
        public string? Name { get; set; }
        public string? Email { get; set; }
        public DateTime CreatedAt { get; set; }
    }

    public class Entity
    {
        public int Id { get; set; }
        public string? AdminId { get; set; }
        public string? Name { get; set; }
        public bool IsServiceProvider { get; set; }
        public DateTime CreatedAt { get; set; }
    }

    public class Report
    {
        public Guid Id { get; set; }
        /// <summary>
        /// Owner checked by the list, rename and delete calls; SaveReport stores Guid.Empty when
        /// the caller's id does not parse as a GUID.
        /// </summary>
        public Guid UserId { get; set; }
        public string ReportType { get; set; } = string.Empty;
        public string ReportName { get; set; } = string.Empty;
        public string Data { get; set; } = string.Empty;
        public DateTime CreatedAt { get; set; }
    }
}
