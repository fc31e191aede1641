/*
 * Stores performing physicians that may be linked to a user account, on top of the shared record
 * service, and adds two pick lists of active physicians ordered by name. The first list identifies
 * each entry by the physician's own record id. The second skips physicians without a link and
 * identifies each entry by its linked user id instead.
 */
using Melteria.Masterdata.PagedResultToSelectTwo;
using Microsoft.EntityFrameworkCore;

namespace Melteria.UserManagement.PerformingPhysician
{
    public class PerformingPhysician : UserManagementEntity
    {
        public Guid? UserId { get; set; }
    }

    public class PerformingPhysicianDto : UserManagementEntityDto
    {
        public Guid? UserId { get; set; }
    }

    public class CreateUpdatePerformingPhysicianDto : CreateUpdateUserManagementDto
    {
        public Guid? UserId { get; set; }
    }

    public class GetPerformingPhysicianListDto : GetUserManagementListDto
    {
    }

    public interface IPerformingPhysicianAppService
        : IUserManagementAppService<PerformingPhysicianDto, CreateUpdatePerformingPhysicianDto, GetPerformingPhysicianListDto>
    {
        Task<List<SelectTwoDto<Guid>>> GetSelectTwoListAsync();

        Task<List<SelectTwoDto<Guid>>> GetSelectTwoListUserIdsAsync();
    }

    public class PerformingPhysicianAppService(UserManagementDbContext dbContext)
        : UserManagementAppService<PerformingPhysician, PerformingPhysicianDto, CreateUpdatePerformingPhysicianDto, GetPerformingPhysicianListDto>(dbContext),
        IPerformingPhysicianAppService
    {
        public Task<List<SelectTwoDto<Guid>>> GetSelectTwoListAsync()
        {
            // The base query applies this predicate, sorts by name and projects each row to its id
            // and name.
            return GetSelectTwoListAsync(x => x.IsActive);
        }

        public Task<List<SelectTwoDto<Guid>>> GetSelectTwoListUserIdsAsync()
        {
            // The null check must come first, because the projection reads UserId.Value; the item
            // text is the physician's name, but its Id is the user id.
            return Entities.Where(x => x.IsActive && x.UserId != null).OrderBy(x => x.Name)
                .Select(x => new SelectTwoDto<Guid> { Id = x.UserId!.Value, Text = x.Name }).ToListAsync();
        }
    }
}
