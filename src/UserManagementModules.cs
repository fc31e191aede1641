/*
 * Empty ABP module classes used for module wiring, plus small shared DTOs: a select-list item, an
 * autocomplete item and a localization resource marker.
 */
using Volo.Abp.Modularity;

namespace Melteria.Shared
{
    public class SharedHttpApiModule : AbpModule
    {
    }
}

namespace Melteria.Masterdata
{
    public class MasterdataHttpApiModule : AbpModule
    {
    }
}

namespace Melteria.Masterdata.PagedResultToSelectTwo
{
    public class SelectTwoDto<T>
    {
        public T Id { get; set; } = default!;

        public string Text { get; set; } = "";
    }
}

namespace Melteria.UserManagement
{
    public class UserManagementApplicationContractsModule : AbpModule
    {
    }

    public class AutoCompleteResultDto
    {
        public Guid Id { get; set; }

        public string Text { get; set; } = "";
    }
}

namespace Melteria.UserManagement.Localization
{
    public class UserManagementResource
    {
    }
}
