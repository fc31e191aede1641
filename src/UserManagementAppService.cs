/*
 * Shared base for every kind of user-management record: each kind is a record with an id, a name
 * and an active flag. A generic CRUD service works against the context's set for the record's
 * type, and each record service derives from it. Lookups by id go through GetEntityAsync, which
 * throws KeyNotFoundException for an unknown id. A reflection-based Map copies like-named
 * properties between entities and DTOs. Each write saves immediately. The context exposes the
 * three record sets, which also define the schema.
 */
using System.ComponentModel.DataAnnotations;
using System.Linq.Expressions;
using Melteria.Masterdata.PagedResultToSelectTwo;
using Microsoft.EntityFrameworkCore;
using Volo.Abp.Application.Dtos;
using Volo.Abp.DependencyInjection;

namespace Melteria.UserManagement
{
    public abstract class UserManagementEntity
    {
        public Guid Id { get; set; }

        public string Name { get; set; } = "";

        public bool IsActive { get; set; }
    }

    public class UserManagementEntityDto
    {
        public Guid Id { get; set; }

        public string Name { get; set; } = "";

        public bool IsActive { get; set; }
    }

    public abstract class CreateUpdateUserManagementDto
    {
        /// <summary>
        /// An empty or missing name fails validation, which the action filter turns into a 400.
        /// </summary>
        [Required]
        public string Name { get; set; } = "";
    }

    public abstract class GetUserManagementListDto
    {
        public string? Filter { get; set; }

        public int SkipCount { get; set; }

        /// <summary>
        /// Default page size is 10; no upper limit is applied here.
        /// </summary>
        public int MaxResultCount { get; set; } = 10;
    }

    public interface IUserManagementAppService<TEntityDto, TCreateUpdateDto, TGetListDto>
    {
        Task<PagedResultDto<TEntityDto>> GetListAsync(TGetListDto input);

        Task<TEntityDto> GetAsync(Guid id);

        Task<TEntityDto> CreateAsync(TCreateUpdateDto input);

        Task<TEntityDto> UpdateAsync(Guid id, TCreateUpdateDto input);

        Task DeleteAsync(Guid id);

        Task<List<AutoCompleteResultDto>> SearchAutoComplete(string input);

        Task ActivateAsync(Guid id);

        Task DeactivateAsync(Guid id);
    }

    /// <summary>
    /// The new() constraints let CreateAsync and MapToDto build instances; constraining TGetListDto
    /// gives access to its Filter and paging fields.
    /// </summary>
    public abstract class UserManagementAppService<TEntity, TEntityDto, TCreateUpdateDto, TGetListDto>(UserManagementDbContext dbContext)
        : IUserManagementAppService<TEntityDto, TCreateUpdateDto, TGetListDto>, ITransientDependency
        where TEntity : UserManagementEntity, new()
        where TEntityDto : new()
        where TCreateUpdateDto : notnull
        where TGetListDto : GetUserManagementListDto
    {
        protected UserManagementDbContext DbContext { get; } = dbContext;

        protected DbSet<TEntity> Entities => DbContext.Set<TEntity>();

        public async Task<PagedResultDto<TEntityDto>> GetListAsync(TGetListDto input)
        {
            var query = Filter(input.Filter);
            // With Ann, Abe and Bob, filter "a" matches Abe and Ann; sorted by name, skip 1 and
            // take 1 gives Ann.
            var entities = await query.OrderBy(x => x.Name).Skip(input.SkipCount).Take(input.MaxResultCount).ToListAsync();
            // The count runs as a second query over the unpaged filter, so with the example above
            // TotalCount is 2.
            return new PagedResultDto<TEntityDto> { TotalCount = await query.CountAsync(), Items = entities.Select(MapToDto).ToList() };
        }

        public async Task<TEntityDto> GetAsync(Guid id)
        {
            return MapToDto(await GetEntityAsync(id));
        }

        public async Task<TEntityDto> CreateAsync(TCreateUpdateDto input)
        {
            // The DTO has no Id or IsActive, so Map keeps the fresh id and the active flag and
            // copies the remaining fields.
            var entity = Map(input, new TEntity { Id = Guid.NewGuid(), IsActive = true });
            DbContext.Add(entity);
            await DbContext.SaveChangesAsync();
            return MapToDto(entity);
        }

        public async Task<TEntityDto> UpdateAsync(Guid id, TCreateUpdateDto input)
        {
            // Every shared property is overwritten, so a field left out of the request becomes its
            // default, for example a null mobile or a weight of 0.
            var entity = Map(input, await GetEntityAsync(id));
            await DbContext.SaveChangesAsync();
            return MapToDto(entity);
        }

        public async Task DeleteAsync(Guid id)
        {
            DbContext.Remove(await GetEntityAsync(id));
            await DbContext.SaveChangesAsync();
        }

        public Task<List<AutoCompleteResultDto>> SearchAutoComplete(string input)
        {
            // Inactive records are left out, so a deactivated record disappears from autocomplete
            // until it is activated again.
            return Filter(input).Where(x => x.IsActive).OrderBy(x => x.Name)
                .Select(x => new AutoCompleteResultDto { Id = x.Id, Text = x.Name }).ToListAsync();
        }

        public Task ActivateAsync(Guid id)
        {
            return SetActiveAsync(id, true);
        }

        public Task DeactivateAsync(Guid id)
        {
            return SetActiveAsync(id, false);
        }

        protected async Task SetActiveAsync(Guid id, bool isActive)
        {
            (await GetEntityAsync(id)).IsActive = isActive;
            await DbContext.SaveChangesAsync();
        }

        protected IQueryable<TEntity> Filter(string? filter)
        {
            // Both sides are lowercased for a case-insensitive substring match; a null filter
            // becomes "", which matches every name.
            return Entities.Where(x => x.Name.ToLower().Contains((filter ?? "").ToLower()));
        }

        protected Task<List<SelectTwoDto<Guid>>> GetSelectTwoListAsync(Expression<Func<TEntity, bool>> predicate)
        {
            return Entities.Where(predicate).OrderBy(x => x.Name)
                .Select(x => new SelectTwoDto<Guid> { Id = x.Id, Text = x.Name }).ToListAsync();
        }

        protected async Task<TEntity> GetEntityAsync(Guid id)
        {
            // FindAsync checks the tracked entities before the database; a miss throws with the
            // type name and id, and the action filter answers 404.
            return await Entities.FindAsync(id) ?? throw new KeyNotFoundException(typeof(TEntity).Name + " " + id);
        }

        protected static TEntityDto MapToDto(TEntity entity)
        {
            return Map(entity, new TEntityDto());
        }

        // Copies the properties that both types have, by name, as ABP's object mapper does.
        protected static T Map<T>(object source, T destination)
        {
            // Walks the destination's properties and copies each one whose name also exists on the
            // source; the rest keep their values.
            foreach (var property in typeof(T).GetProperties())
            {
                var sourceProperty = source.GetType().GetProperty(property.Name);
                if (sourceProperty != null)
                {
                    property.SetValue(destination, sourceProperty.GetValue(source));
                }
            }

            return destination;
        }
    }

    public class UserManagementDbContext(DbContextOptions<UserManagementDbContext> options) : DbContext(options)
    {
        public DbSet<Patient.Patient> Patients => Set<Patient.Patient>();

        public DbSet<PerformingPhysician.PerformingPhysician> PerformingPhysicians => Set<PerformingPhysician.PerformingPhysician>();

        public DbSet<ReferringPhysician.ReferringPhysician> ReferringPhysicians => Set<ReferringPhysician.ReferringPhysician>();
    }
}
