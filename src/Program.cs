/*
 * Starts the web host, registering ParameterExceptionFilter globally and XML formatters, then maps
 * attribute-routed controllers.
 */
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using GALLANIX.WebServer.Exceptions;

WebApplicationBuilder builder = WebApplication.CreateBuilder(args);
builder.Services.AddControllers(options => options.Filters.Add<ParameterExceptionFilter>()).AddXmlSerializerFormatters();

WebApplication app = builder.Build();
app.MapControllers();
app.Run();
