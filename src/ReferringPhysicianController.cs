/*
 * Exposes referring-physician operations over HTTP under api/usermanagement/referringphysician. It
 * implements the application service interface and forwards each call unchanged to an injected
 * instance. The controller keeps no state beyond that service and returns each service task
 * directly. Beyond CRUD and activation, it offers notes lookup, a select list filtered by optional
 * ids, and a merge of several physicians into one.
 */
using Melteria.UserManagement.ReferringPhysician;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Volo.Abp;
using Volo.Abp.Application.Dtos;

namespace Melteria.UserManagement
{
    [Authorize]
    [RemoteService(Name = "usermanagement")]
    [Area("usermanagement")]
    [Route("api/usermanagement/referringphysician")]
    public class ReferringPhysicianController : UserManagementController,
        IReferringPhysicianAppService
    {
        private IReferringPhysicianAppService AppService { get; }

        public ReferringPhysicianController(IReferringPhysicianAppService appService)
        {
            AppService = appService;
        }

        [HttpGet]
        public Task<PagedResultDto<ReferringPhysicianDto>> GetListAsync(GetReferringPhysicianListDto input)
        {
            return AppService.GetListAsync(input);
        }
        /// <summary>
        /// Literal routes such as GetPhysicianNotes and SearchAutoComplete take precedence over
        /// this {id} template. Because of that, those GET paths are not bound as ids.
        /// </summary>
        [HttpGet]
        [Route("{id}")]
        public Task<ReferringPhysicianDto> GetAsync(Guid id)
        {
            return AppService.GetAsync(id);
        }

        [HttpPost]
        public Task<ReferringPhysicianDto> CreateAsync(CreateUpdateReferringPhysicianDto input)
        {
            return AppService.CreateAsync(input);
        }

        [HttpPut]
        [Route("{id}")]
        public Task<ReferringPhysicianDto> UpdateAsync(Guid id, CreateUpdateReferringPhysicianDto input)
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
        [Route("SearchAutoComplete")]
        public Task<List<AutoCompleteResultDto>> SearchAutoComplete(string input)
        {
            return AppService.SearchAutoComplete(input);
        }

        /// <summary>
        /// id is not in the route template, so it arrives from outside the path, for example
        /// ?id=... on the query string.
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
        [HttpGet]
        [Route("GetPhysicianNotes")]
        public Task<string> GetPhysicianNotesAsync(Guid id)
        {
            return AppService.GetPhysicianNotesAsync(id);
        }

        /// <summary>
        /// ids is nullable, so the endpoint can be called without it. Whatever is bound, including
        /// null, is passed to the service unchanged.
        /// </summary>
        [HttpGet]
        [Route("GetReferringPhysicianSelectList")]
        public Task<List<Masterdata.PagedResultToSelectTwo.SelectTwoDto<Guid>>> GetReferringPhysicianSelectListAsync(List<string>? ids)
        {
            return AppService.GetReferringPhysicianSelectListAsync(ids);
        }

        /// <summary>
        /// Neither argument appears in the route template, so deActivatedIds and activatedId are
        /// both bound from the request outside the path. The returned bool is whatever the service
        /// reports.
        /// </summary>
        [HttpPut]
        [Route("MergeReferringPhysician")]
        public Task<bool> MergeReferringPhysicianAsync(List<Guid> deActivatedIds, Guid activatedId)
        {
            return AppService.MergeReferringPhysicianAsync(deActivatedIds, activatedId);
        }
    }
}
