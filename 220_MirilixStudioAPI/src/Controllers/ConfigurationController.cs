/*
 * Serves GET /configuration by sending an empty GetStudioConfigurationRequest through the base
 * class's Execute with the configuration operation, then converting each configuration entry of
 * the collaboration response to ConfigurationDto.
 */
using Mirilix.Studio.API.Model;
using Mirilix.Studio.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Http;

namespace Mirilix.Studio.API.Controllers
{
    [RoutePrefix("configuration")]
    public class ConfigurationController : AStudioApiController
    {
        [Route("")]
        [HttpGet]
        public IEnumerable<ConfigurationDto> Get()
        {
            GetStudioConfigurationRequest request = new GetStudioConfigurationRequest() ;
            // The as-cast gives null when Execute returns anything but this response type, and in
            // that case the action returns null.
            BasicStudioResponse<Mirilix.Studio.Data.ResponseObjects.MirilixCollaborationResponse> response = Execute<StudioOperationGetStudioConfiguration, GetStudioConfigurationRequest>(request) as BasicStudioResponse<Mirilix.Studio.Data.ResponseObjects.MirilixCollaborationResponse>;

            if (response != null)
            {
                // Select is deferred, so each conversion runs only when the caller enumerates the
                // result.
                var resultDto = response.Value.Configurations.Select(c => dtoConverter.Convert<ConfigurationDto>(c));
                return resultDto;
            }

            return null;
        }
    }
}
