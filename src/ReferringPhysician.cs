/*
 * Stores referring physicians with free-text notes, on top of the shared record service. The
 * service adds a notes lookup, a pick list and a merge. The pick list shows either all active
 * physicians or exactly the ids it is given. The merge deactivates a set of physicians and
 * activates one kept record, and saves all the changes together.
 */
using Melteria.Masterdata.PagedResultToSelectTwo;
using Microsoft.EntityFrameworkCore;

namespace Melteria.UserManagement.ReferringPhysician
{
    public class ReferringPhysician : UserManagementEntity
    {
        public string? Notes { get; set; }
    }

    public class ReferringPhysicianDto : UserManagementEntityDto
    {
        public string? Notes { get; set; }
    }

    public class CreateUpdateReferringPhysicianDto : CreateUpdateUserManagementDto
    {
        public string? Notes { get; set; }
    }

    public class GetReferringPhysicianListDto : GetUserManagementListDto
    {
    }

    public interface IReferringPhysicianAppService
        : IUserManagementAppService<ReferringPhysicianDto, CreateUpdateReferringPhysicianDto, GetReferringPhysicianListDto>
    {
        Task<string> GetPhysicianNotesAsync(Guid id);

        Task<List<SelectTwoDto<Guid>>> GetReferringPhysicianSelectListAsync(List<string>? ids);

        Task<bool> MergeReferringPhysicianAsync(List<Guid> deActivatedIds, Guid activatedId);
    }

    public class ReferringPhysicianAppService(UserManagementDbContext dbContext)
        : UserManagementAppService<ReferringPhysician, ReferringPhysicianDto, CreateUpdateReferringPhysicianDto, GetReferringPhysicianListDto>(dbContext),
        IReferringPhysicianAppService
    {
        public async Task<string> GetPhysicianNotesAsync(Guid id)
        {
            // Null notes come back as an empty string; an unknown id throws KeyNotFoundException.
            return (await GetEntityAsync(id)).Notes ?? string.Empty;
        }

        public Task<List<SelectTwoDto<Guid>>> GetReferringPhysicianSelectListAsync(List<string>? ids)
        {
            // A null or empty list gives no ids, which selects the active-physician mode; a
            // malformed id makes Guid.Parse throw FormatException.
            var guids = ids?.Select(Guid.Parse).ToList() ?? [];
            // Given ids are returned even if inactive: ids=[cid] returns Cid although deactivated,
            // while no ids returns only the active ones.
            return GetSelectTwoListAsync(x => guids.Count == 0 ? x.IsActive : guids.Contains(x.Id));
        }

        public async Task<bool> MergeReferringPhysicianAsync(List<Guid> deActivatedIds, Guid activatedId)
        {
            // Loaded first, so an unknown activatedId throws before any record changes.
            var kept = await GetEntityAsync(activatedId);
            foreach (var physician in await Entities.Where(x => deActivatedIds.Contains(x.Id)).ToListAsync())
            {
                physician.IsActive = false;
            }

            // Set after the loop: if activatedId is also in deActivatedIds, both refer to the same
            // tracked instance, and it ends up active.
            kept.IsActive = true;
            await DbContext.SaveChangesAsync();
            // Always true; failures surface as exceptions instead.
            return true;
        }
    }
}
