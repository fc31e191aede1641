/*
 * Registers the user-management HTTP API module with ABP. It makes this assembly's controllers
 * discoverable by MVC and lets the module's localization resource fall back to the shared UI
 * texts.
 */
using Localization.Resources.AbpUi;
using Melteria.Masterdata;
using Melteria.Shared;
using Melteria.UserManagement.Localization;
using Microsoft.Extensions.DependencyInjection;
using Volo.Abp.AspNetCore.Mvc;
using Volo.Abp.Localization;
using Volo.Abp.Modularity;

namespace Melteria.UserManagement
{
    /// <summary>
    /// DependsOn makes ABP initialize these modules before this one.
    /// </summary>
    [DependsOn(
        typeof(SharedHttpApiModule),
        typeof(MasterdataHttpApiModule),
        typeof(UserManagementApplicationContractsModule),
        typeof(AbpAspNetCoreMvcModule))]
    public class UserManagementHttpApiModule : AbpModule
    {
        public override void PreConfigureServices(ServiceConfigurationContext context)
        {
            // AddApplicationPartIfNotExists adds the assembly so its controllers are discovered,
            // without registering it twice.
            PreConfigure<IMvcBuilder>(mvcBuilder =>
            {
                mvcBuilder.AddApplicationPartIfNotExists(typeof(UserManagementHttpApiModule).Assembly);
            });
        }

        public override void ConfigureServices(ServiceConfigurationContext context)
        {
            Configure<AbpLocalizationOptions>(options =>
            {
                // AddBaseTypes makes keys missing from UserManagementResource resolve from
                // AbpUiResource.
                options.Resources
                    .Get<UserManagementResource>()
                    .AddBaseTypes(typeof(AbpUiResource));
            });
        }
    }
}
