/*
 * Exposes performing-physician operations over HTTP under api/usermanagement/performingphysician.
 * It implements the application service interface and forwards each call unchanged to an injected
 * instance of it. The controller keeps no state beyond that service, and each action returns the
 * service's task without awaiting it. Besides CRUD, it exposes autocomplete search, two
 * argument-free select lists and activation toggles.
 */
using Melteria.UserManagement.PerformingPhysician;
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
    [Route("api/usermanagement/performingphysician")]
    public class PerformingPhysicianController : UserManagementController,
        IPerformingPhysicianAppService
    {
        private IPerformingPhysicianAppService AppService { get; }

        public PerformingPhysicianController(IPerformingPhysicianAppService appService)
        {
            AppService = appService;
        }

        [HttpGet]
        public Task<PagedResultDto<PerformingPhysicianDto>> GetListAsync(GetPerformingPhysicianListDto input)
        {
            return AppService.GetListAsync(input);
        }
        /// <summary>
        /// Literal routes such as SearchAutoComplete and GetSelectTwoList outrank this {id}
        /// template when routing. Because of that, those GET paths do not land here as an id.
        /// </summary>
        [HttpGet]
        [Route("{id}")]
     
        public Task<PerformingPhysicianDto> GetAsync(Guid id)
        {
            return AppService.GetAsync(id);
        }

        [HttpPost]
        public Task<PerformingPhysicianDto> CreateAsync(CreateUpdatePerformingPhysicianDto input)
        {
            return AppService.CreateAsync(input);
        }

        [HttpPut]
        [Route("{id}")]
        public Task<PerformingPhysicianDto> UpdateAsync(Guid id, CreateUpdatePerformingPhysicianDto input)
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
        /// No paging or filter parameters are accepted, so the whole list the service returns is
        /// passed back as is.
        /// </summary>
        [HttpGet]
        [Route("GetSelectTwoList")]
        public Task<List<Masterdata.PagedResultToSelectTwo.SelectTwoDto<Guid>>> GetSelectTwoListAsync()
        {
            return AppService.GetSelectTwoListAsync();
        }

        [HttpGet]
        [Route("GetSelectTwoListUserIds")]
        public Task<List<Masterdata.PagedResultToSelectTwo.SelectTwoDto<Guid>>> GetSelectTwoListUserIdsAsync()
        {
            return AppService.GetSelectTwoListUserIdsAsync();
        }

        /// <summary>
        /// id is absent from the route template and must come from another part of the request,
        /// such as the query string.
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
    }
}
