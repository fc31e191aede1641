/*
 * Hosts the API. It registers a SQLite context from the Default connection string and JWT bearer
 * checks from the AuthServer section, then builds the application and initializes the ABP modules.
 * It creates the schema if the database is missing, and maps the controllers behind authentication
 * and authorization.
 */
using System.Text;
using Melteria.UserManagement;
using Microsoft.AspNetCore.Authentication.JwtBearer;
using Microsoft.EntityFrameworkCore;
using Microsoft.IdentityModel.Tokens;

var builder = WebApplication.CreateBuilder(args);
builder.Services.AddDbContext<UserManagementDbContext>(options =>
    options.UseSqlite(builder.Configuration.GetConnectionString("Default")));
builder.Services.AddAuthentication(JwtBearerDefaults.AuthenticationScheme).AddJwtBearer(options =>
{
    var authServer = builder.Configuration.GetSection("AuthServer");
    options.TokenValidationParameters = new TokenValidationParameters
    {
        ValidIssuer = authServer["Issuer"],
        ValidAudience = authServer["Audience"],
        IssuerSigningKey = new SymmetricSecurityKey(Encoding.UTF8.GetBytes(authServer["SigningKey"]!))
    };
});
var abp = await builder.Services.AddApplicationAsync<UserManagementHttpApiModule>();

var app = builder.Build();
await abp.InitializeAsync(app.Services);
using (var scope = app.Services.CreateScope())
{
    // Creates the tables from the model only when the database does not exist yet; an existing
    // database is left unchanged.
    scope.ServiceProvider.GetRequiredService<UserManagementDbContext>().Database.EnsureCreated();
}

// Authentication has to run first so the user is known when authorization checks it.
app.UseAuthentication();
app.UseAuthorization();
app.MapControllers();
await app.RunAsync();
