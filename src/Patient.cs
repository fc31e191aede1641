/*
 * Stores patients with a mobile number and a weight, and serves them through the shared record
 * service, which supplies list, get, create, update, delete, search and activation. The patient
 * service adds four operations: a lookup of ids by mobile, a load of the editable fields for a
 * form, an update that changes only the weight, and a spreadsheet export. The export reads every
 * patient whose name matches the filter, ordered by name. It writes them as rows to an in-memory
 * xlsx file, rewinds it and returns it as a named download.
 */
using Microsoft.EntityFrameworkCore;
using MiniExcelLibs;
using Volo.Abp.Content;

namespace Melteria.UserManagement.Patient
{
    public class Patient : UserManagementEntity
    {
        public string? Mobile { get; set; }

        public double Weight { get; set; }
    }

    public class PatientDto : UserManagementEntityDto
    {
        public string? Mobile { get; set; }

        public double Weight { get; set; }
    }

    public class CreateUpdatePatientDto : CreateUpdateUserManagementDto
    {
        public string? Mobile { get; set; }

        public double Weight { get; set; }
    }

    /// <summary>
    /// Carries only the weight, so UpdateWeightAsync leaves name and mobile as they are;
    /// UpdateAsync instead overwrites every field it shares with the entity.
    /// </summary>
    public class UpdatePatientWeightDto
    {
        public double Weight { get; set; }
    }

    public class GetPatientListDto : GetUserManagementListDto
    {
    }

    public interface IPatientAppService : IUserManagementAppService<PatientDto, CreateUpdatePatientDto, GetPatientListDto>
    {
        Task<List<Guid>> GetPatientIdsWithMobileAsync(string input);

        Task<CreateUpdatePatientDto> GetForUpdateAsync(Guid id);

        Task<PatientDto> UpdateWeightAsync(Guid id, UpdatePatientWeightDto input);

        Task<IRemoteStreamContent> ExportAsync(GetPatientListDto input);
    }

    public class PatientAppService(UserManagementDbContext dbContext)
        : UserManagementAppService<Patient, PatientDto, CreateUpdatePatientDto, GetPatientListDto>(dbContext), IPatientAppService
    {
        public Task<List<Guid>> GetPatientIdsWithMobileAsync(string input)
        {
            // Exact match that includes inactive patients; several patients may share a number,
            // and no match gives an empty list.
            return Entities.Where(x => x.Mobile == input).Select(x => x.Id).ToListAsync();
        }

        public async Task<CreateUpdatePatientDto> GetForUpdateAsync(Guid id)
        {
            // Copies Name, Mobile and Weight back from the entity; Id and IsActive have no
            // counterpart in the form DTO, so they are not carried.
            return Map(await GetEntityAsync(id), new CreateUpdatePatientDto());
        }

        public async Task<PatientDto> UpdateWeightAsync(Guid id, UpdatePatientWeightDto input)
        {
            var patient = await GetEntityAsync(id);
            patient.Weight = input.Weight;
            // The entity came from the context's own lookup and is tracked, so changing the
            // property is enough for this save to write it.
            await DbContext.SaveChangesAsync();
            return MapToDto(patient);
        }

        public async Task<IRemoteStreamContent> ExportAsync(GetPatientListDto input)
        {
            // Paging fields are ignored, so every match is exported, not one page.
            var patients = await Filter(input.Filter).OrderBy(x => x.Name).ToListAsync();
            var stream = new MemoryStream();
            await stream.SaveAsAsync(patients.Select(MapToDto));
            // Writing leaves the position at the end, so without this rewind the download would be
            // empty.
            stream.Position = 0;
            return new RemoteStreamContent(stream, "Patients.xlsx", "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet");
        }
    }
}
