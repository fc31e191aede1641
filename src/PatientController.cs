/*
 * Exposes patient operations over HTTP under api/usermanagement/patient. It implements the patient
 * application service interface itself and forwards every call to an injected instance of that
 * interface. The controller keeps no state beyond that service and adds no logic, so paging,
 * filtering, validation and export formatting all happen in the service. Each action returns the
 * service's task directly instead of awaiting it.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Volo.Abp;
using Volo.Abp.Application.Dtos;
using Volo.Abp.Content;

namespace Melteria.UserManagement
{
    /// <summary>
    /// The class-level Authorize attribute covers every action below, so each endpoint needs an
    /// authenticated caller.
    /// </summary>
    [Authorize]
    [RemoteService(Name = "usermanagement")]
    [Area("usermanagement")]
    [Route("api/usermanagement/patient")]
    public class PatientController : UserManagementController,
        Patient.IPatientAppService
    {
        private Patient.IPatientAppService AppService { get; }

        public PatientController(Patient.IPatientAppService appService)
        {
            AppService = appService;
        }

        [HttpGet]
        public Task<PagedResultDto<Patient.PatientDto>> GetListAsync(Patient.GetPatientListDto input)
        {
            return AppService.GetListAsync(input);
        }

        [HttpGet]
        [Route("GetPatientIdsWithMobile")]
        public Task<List<Guid>> GetPatientIdsWithMobileAsync(string input)
        {
            return AppService.GetPatientIdsWithMobileAsync(input);
        }

        /// <summary>
        /// The unconstrained id segment could also match GetForUpdate or Export. ASP.NET Core
        /// routing ranks literal segments above parameters, so GET .../patient/GetForUpdate reaches
        /// GetForUpdateAsync and not this action.
        /// </summary>
        [HttpGet]
        [Route("{id}")]
        public Task<Patient.PatientDto> GetAsync(Guid id)
        {
            return AppService.GetAsync(id);
        }

        [HttpPost]
        public Task<Patient.PatientDto> CreateAsync(Patient.CreateUpdatePatientDto input)
        {
            return AppService.CreateAsync(input);
        }

        [HttpPut]
        [Route("{id}")]
        public Task<Patient.PatientDto> UpdateAsync(Guid id, Patient.CreateUpdatePatientDto input)
        {
            return AppService.UpdateAsync(id, input);
        }

        [HttpDelete]
        [Route("{id}")]
        public Task DeleteAsync(Guid id)
        {
            return AppService.DeleteAsync(id);
        }

        [HttpGet]
        [Route("GetForUpdate")]
        public Task<Patient.CreateUpdatePatientDto> GetForUpdateAsync(Guid id)
        {
            return AppService.GetForUpdateAsync(id);
        }

        [HttpGet]
        [Route("SearchAutoComplete")]
        public Task<List<AutoCompleteResultDto>> SearchAutoComplete(string input)
        {
            return AppService.SearchAutoComplete(input);
        }

        /// <summary>
        /// id is not part of the route template, so it is bound from elsewhere in the request, for
        /// example PUT .../patient/Activate?id=... .
        /// </summary>
        [HttpPut]
        [Route("Activate")]
        public Task ActivateAsync(Guid id)
        {
            return AppService.ActivateAsync(id);
        }

        [HttpPut]
        [Route("Deactivate")]
        public Task DeactivateAsync(Guid id)
        {
            return AppService.DeactivateAsync(id);
        }

        [HttpPut]
        [Route("UpdateWeight/{id}")]
        public Task<Patient.PatientDto> UpdateWeightAsync(Guid id, Patient.UpdatePatientWeightDto input)
        {
            return AppService.UpdateWeightAsync(id, input);
        }

        /// <summary>
        /// Combined with the class route this gives GET api/usermanagement/patient/Export. It takes
        /// the same filter DTO as GetListAsync.
        /// </summary>
        [HttpGet("Export")]
        public Task<IRemoteStreamContent> ExportAsync(Patient.GetPatientListDto input)
        {
             return AppService.ExportAsync(input);
        }
    }
}
