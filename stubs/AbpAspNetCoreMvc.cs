// Stand-in for the ABP packages that are not served here: only the members this project calls.
using System.Reflection;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.ApplicationModels;
using Microsoft.AspNetCore.Mvc.ApplicationParts;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.AspNetCore.Mvc.ModelBinding;
using Volo.Abp.Content;
using Volo.Abp.Modularity;

namespace Volo.Abp.AspNetCore.Mvc
{
    public abstract class AbpControllerBase : ControllerBase
    {
        protected Type? LocalizationResource { get; set; }
    }

    public class AbpAspNetCoreMvcModule : AbpModule, IActionModelConvention, IAsyncActionFilter
    {
        public override void ConfigureServices(ServiceConfigurationContext context)
        {
            context.Services.ExecutePreConfiguredActions(context.Services.AddControllers(options =>
            {
                options.Conventions.Add(this);
                options.Filters.Add(this);
            }));
        }

        // A class-typed argument of a POST or PUT action is read from the JSON body.
        public void Apply(ActionModel action)
        {
            if (!action.Attributes.Any(attribute => attribute is HttpPostAttribute or HttpPutAttribute))
            {
                return;
            }

            foreach (var parameter in action.Parameters.Where(p => p.ParameterType.IsClass && p.ParameterType != typeof(string)))
            {
                parameter.BindingInfo ??= BindingInfo.GetBindingInfo(new[] { new FromBodyAttribute() });
            }
        }

        public async Task OnActionExecutionAsync(ActionExecutingContext context, ActionExecutionDelegate next)
        {
            if (!context.ModelState.IsValid)
            {
                context.Result = new BadRequestObjectResult(context.ModelState);
                return;
            }

            var executed = await next();
            if (executed.Exception is KeyNotFoundException)
            {
                executed.Result = new NotFoundResult();
                executed.ExceptionHandled = true;
            }
            else if (executed.Result is ObjectResult { Value: IRemoteStreamContent content })
            {
                executed.Result = new FileStreamResult(content.GetStream(), content.ContentType) { FileDownloadName = content.FileName };
            }
        }
    }
}

namespace Microsoft.Extensions.DependencyInjection
{
    public static class AbpMvcBuilderExtensions
    {
        public static void AddApplicationPartIfNotExists(this IMvcBuilder builder, Assembly assembly)
        {
            if (!builder.PartManager.ApplicationParts.OfType<AssemblyPart>().Any(part => part.Assembly == assembly))
            {
                builder.AddApplicationPart(assembly);
            }
        }
    }
}

namespace Volo.Abp.Localization
{
    public class AbpLocalizationOptions
    {
        public LocalizationResourceDictionary Resources { get; } = new();
    }

    public class LocalizationResourceDictionary : Dictionary<Type, LocalizationResource>
    {
        public LocalizationResource Get<TResource>()
        {
            // A resource type is added on first request here, whereas ABP's own Get throws for a
            // type that was never added.
            return this.GetOrAdd(typeof(TResource), () => new LocalizationResource());
        }
    }

    public class LocalizationResource : List<Type>
    {
        public LocalizationResource AddBaseTypes(params Type[] types)
        {
            AddRange(types);
            return this;
        }
    }
}

namespace Localization.Resources.AbpUi
{
    public class AbpUiResource
    {
    }
}

namespace Volo.Abp.Application.Dtos
{
    public class PagedResultDto<T>
    {
        public long TotalCount { get; set; }

        public IReadOnlyList<T> Items { get; set; } = [];
    }
}
