/*
 * Base for this module's API controllers, pointing their localizer at UserManagementResource for
 * text lookups.
 */
using Melteria.UserManagement.Localization;
using Volo.Abp.AspNetCore.Mvc;

namespace Melteria.UserManagement
{
    public abstract class UserManagementController : AbpControllerBase
    {
        protected UserManagementController()
        {
            LocalizationResource = typeof(UserManagementResource);
        }
    }
}
