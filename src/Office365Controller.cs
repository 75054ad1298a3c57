/*
 * Exposes Office 365 REST routes that turn route, query and body values into request messages and
 * hand them to a new CVOffice365 helper per call, returning its result with HTTP 200. The
 * constructor reads the logged-in user id, user name and locale from the web session once, and
 * most actions pass the user id and locale on to the helper. Two POST routes go through the base
 * ProcessMessage instead of the helper. Parameter errors either fall back to defaults or surface
 * as ParameterException before any helper call.
 */
using System;
using System.Collections.Generic;
using Microsoft.AspNetCore.Mvc;
using GALLANIX.WebServer.Handlers;
using GALLANIX.WebServer.Exceptions;
using GALLANIX.WebServer;
using CVGuiMsg;
using WebParamsParser;
using IdaMsg;
using AppMsg;
using CvEntitiesMsg;
using WebHandlerCore;
using WebServiceCore.Properties;

namespace GALLANIX.WebServer.Controllers
{
    public class Office365Controller : CVControllerBase
    {
        /// <summary>
        /// Filled once in the constructor from the session; the actions read these and never change
        /// them.
        /// </summary>
        int LoggedInUserId;
        string LoggedInUsername;
        int CurrentLocaleId;

        // Constructor
        public Office365Controller(IServiceProvider provider) : base(provider)
        {
            // Only the user id and user name are kept from the session lookup; the session Guid is
            // discarded.
            Guid thisSessionGuid;
            base.WebSessionInfo.GetLoggedInUserInfo(out thisSessionGuid, out LoggedInUserId, out LoggedInUsername);
            // The session locale is cast to int because the helper methods take the locale as an
            // int.
            this.CurrentLocaleId = (int)base.WebSessionInfo.LocaleId;
        }

        /// <summary>
        /// API call to get the Office365 cloud app user policy association
        /// </summary>
        /// <returns>User policy association information</returns>
        [HttpGet("Office365/CloudApps/UserPolicyAssociation/{subclientId}/{discoverByType}")]
        public IActionResult GetCloudAppsUserPolicyAssociation(string subclientId, string discoverByType)
        {
            // Get subclient id and discovery type from route
            int subclientIdInt = GetConvertParameter<int>(nameof(subclientId), subclientId);
            // The route text is converted to int and cast straight to the enum, so any integer
            // passes the cast, even one that names no member.
            IdaMsg.CloudAppDiscoverByType discoveryType = (IdaMsg.CloudAppDiscoverByType)GetConvertParameter<int>(nameof(discoverByType), discoverByType);

            // Undefined values, such as an integer outside the enum's members, are replaced with
            // BY_CLIENT so the helper always gets a known discovery type.
            if (!Enum.IsDefined(typeof(CloudAppDiscoverByType), discoveryType))
            {
                discoveryType = IdaMsg.CloudAppDiscoverByType.BY_CLIENT;
            }

            // Only the subclient id is set, so the association lookup is keyed on that id alone.
            SubClientEntity subClientEntity = new SubClientEntity()
            {
                subclientId = subclientIdInt
            };

            CloudAppPolicyAssociation apps = new CloudAppPolicyAssociation
            {
                subclientEntity = subClientEntity
            };
            // Get response from helper class
            IdaMsg.GetCloudAppPolicyAssociationReq request = new IdaMsg.GetCloudAppPolicyAssociationReq
            {
                discoverByType = discoveryType, 
                cloudAppAssociation = apps
            };

            return Ok(new CVOffice365().GetCloudAppsUserPolicyAssociation(request, LoggedInUserId, CurrentLocaleId));
        }

        /// <summary>
        /// Same helper call as the GET route, but the caller supplies the whole request in the
        /// body, including discovery type and association, and no enum fallback is applied.
        /// </summary>
        [HttpPost("Office365/CloudApps/UserPolicyAssociation")]
        public IActionResult GetOneDriveUserPolicyAssociationXML([FromBody] IdaMsg.GetCloudAppPolicyAssociationReq request)
        {
            return Ok(new CVOffice365().GetCloudAppsUserPolicyAssociation(request, LoggedInUserId, CurrentLocaleId));
        }

        [HttpPost("Office365/CloudApps/SetUserPolicyAssociation")]
        public IActionResult SetCloudAppsUserPolicyAssociation([FromBody] IdaMsg.SetCloudAppPolicyAssociationReq request)
        {
            return Ok(new CVOffice365().SetCloudAppsUserPolicyAssociation(request, LoggedInUserId,CurrentLocaleId));
        }

        [HttpPost("Office365/CloudApps/UpdateUserPolicyAssociation")]
        public IActionResult UpdateCloudAppsUserPolicyAssociation([FromBody] IdaMsg.UpdateCloudAppPolicyAssociationReq request)
        {
            return Ok(new CVOffice365().UpdateCloudAppsUserPolicyAssociation(request, LoggedInUserId, CurrentLocaleId));
        }

        [HttpPost("Office365/OneDrive/UserDiscover")]
        public IActionResult DiscoverOneDriveUsers([FromBody] IdaMsg.CloudAppDiscoverReq request)
        {
            // Routed through the base ProcessMessage rather than CVOffice365, with the user id,
            // locale, this action's name and a numeric tag passed along.
            ProcessingInfoBase respObj = ProcessMessage(request, typeof(IdaMsg.CloudAppDiscoverReq), LoggedInUserId, CurrentLocaleId, nameof(DiscoverOneDriveUsers), 77);            
            return Ok(respObj);
        }

        [HttpPost("Office365/OneDrive/v1/Users")]
        public IActionResult GetOneDriveV1ClientUsers([FromBody] IdaMsg.GetOneDriveAllUsersReq request)
        {
            // The subclientEntity presence check must come first, because the next check reads
            // fields inside it.
            if (!request.issubclientEntitySet)
            {
                throw new ParameterException("Request has no client information", nameof(GetOneDriveV1ClientUsers), 86);
            }

            // A clientId that was never set, or is zero or negative, is rejected before the helper
            // runs; for example clientId 0 throws here.
            if (!request.subclientEntity.isclientIdSet || request.subclientEntity.clientId <= 0)
            {
                throw new ParameterException("Request has invalid client information", nameof(GetOneDriveV1ClientUsers), 88);
            }

            // Unlike most actions, no user id or locale is passed to this helper call.
            return Ok(new CVOffice365().GetOneDriveClientUsers(request));
        }

        [HttpGet("Office365/MemberServers")]
        public IActionResult GetO365MemberServers()
        {
            // The value 1 is passed as the default for the cloudType query parameter.
            int cloudType = GetConvertParameter<int>("cloudType", 1, nameof(GetO365MemberServers));
            return Ok(new CVOffice365().GetO365MemberServers(LoggedInUserId, cloudType));
        }

        [HttpGet("Office365/User/{subclientId}/{userGUID}")]
        public IActionResult GetOffice365User(string subclientId, string userGUID)
        {
            int subclientIdInt = GetConvertParameter<int>(nameof(subclientId), subclientId);

            SubClientEntity subClientEntity = new SubClientEntity()
            {
                subclientId = subclientIdInt
            };

            // The user GUID is copied from the route as given, with no format check here.
            UserEntity user = new UserEntity()
            {
                userGUID = userGUID
            };

            GetExchangeCloudAppUserRequest request = new GetExchangeCloudAppUserRequest()
            {
                subclientEntity = subClientEntity,
                user = user
            };

            return Ok(new CVOffice365().GetOffice365User(request));
        }
      
        [HttpPost("Office365/UpdateOneDriveV1AzureProperties")]
        public IActionResult UpdateOneDriveV1AzureProperties([FromBody] UpdateInstancePropertiesRequest request)
        {
            int mode = -1;
            // The -1 assigned just above is passed as the default for the mode query parameter,
            // and appId likewise defaults to an empty string.
            mode = GetConvertParameter<int>("mode", mode, nameof(UpdateOneDriveV1AzureProperties));
            string appId = string.Empty;
            appId = base.GetConvertParameter<string>("appId", string.Empty, nameof(UpdateOneDriveV1AzureProperties));          
            return Ok(new CVOffice365().UpdateOneDriveV1AzureProperties(request, mode, appId));
        }

        [HttpGet("Office365/Clients")]
        public IActionResult GetO365CloudAppsPseudoClients()
        {
            int appType = 134;
            // The literal 134 assigned just above is passed as the default for appType.
            appType = GetConvertParameter<int>("appType", appType, nameof(GetO365CloudAppsPseudoClients));

            return Ok(new CVOffice365().GetO365CloudAppsPseudoClients(appType));
        }

        [HttpPost("Office365/MoveJobResultsDirectory")]
        public IActionResult MoveJobResultsDirectory([FromBody]Office365JobResultDirectoryUpdateReq request)
        {
            // Handled by the base ProcessMessage with GenericResp given as the message type, not
            // by the CVOffice365 helper.
            ProcessingInfoBase respObj = ProcessMessage(request, typeof(CVGuiMsg.GenericResp), LoggedInUserId, CurrentLocaleId, nameof(MoveJobResultsDirectory), 146);
            return Ok(respObj);
        }

        [HttpGet("Office365/Client/{clientId}")]
        public IActionResult GetOffice365ClientProps(int clientId)
        {
            // opType defaults to OFFICE365CLIENTOP_SETTINGS when passed to the converter.
            Office365ClientOperation operation = GetConvertParameter<Office365ClientOperation>("opType", Office365ClientOperation.OFFICE365CLIENTOP_SETTINGS, nameof(GetOffice365ClientProps));
            // Connection properties return early, before backupsetId is read; for example opType
            // set to connection properties with backupsetId=5 still returns connection properties
            // for clientId.
            if (operation == Office365ClientOperation.OFFICE365CLIENTOP_CONNECTIONPROPS)
            {
                return Ok(new CVOffice365().GetOffice365ConnectionProperties(clientId, LoggedInUserId));
            }

            int backupsetId = GetConvertParameter<int>("backupsetId", 0, nameof(GetOffice365ClientProps));
            // A nonzero backupsetId takes precedence over clientId, so the client info lookup uses
            // only the backup set and the user id.
            if (backupsetId != 0)
            {
                return Ok(new CVOffice365().GetOffice365ClientInfo(backupsetId, LoggedInUserId));
            }

            // Reached only when the operation is not connection properties and backupsetId is 0.
            return Ok(new CVOffice365().GetOffice365ClientProps(clientId, operation));
        }

        [HttpGet("Office365/entities")]
        public IActionResult GetOffice365Entities()
        {
            // The request carries a one-element agentType list, with CVGUI_CLOUD_APP_GET_BY_APP as
            // that element's default and 0 as the default count.
            GetOffice365PseudoClientsReq request = new GetOffice365PseudoClientsReq
            {
                agentType = new List<Office365AgentTypes>() { GetConvertParameter<Office365AgentTypes>("agentType", Office365AgentTypes.CVGUI_CLOUD_APP_GET_BY_APP, nameof(GetOffice365Entities)) },
                countO365Clients = GetConvertParameter<int>("countO365Clients", 0, nameof(GetOffice365Entities))
            };

            return Ok(new CVOffice365().GetOffice365PseudoClients(request));
        }

        [HttpGet("Office365/overview/{backupsetId}")]
        public IActionResult GetOffice365Overview(int backupsetId)
        {
            // The route's backupsetId is passed as the default value when reading the backupsetId
            // parameter.
            int backupsetIdParam = GetConvertParameter<int>("backupsetId", backupsetId, nameof(GetOffice365Overview));
            int mode = GetConvertParameter<int>("mode", 0, nameof(GetOffice365Overview));

            return Ok(new CVOffice365().GetOffice365Overview(backupsetIdParam, LoggedInUserId, mode));
        }

        [HttpGet("Office365/SharePoint/Clients")]
        public IActionResult GetSharePointOnPremClients()
        {
            // The request is sent with no fields set, so the helper gets only its defaults.
            GetOffice365PseudoClientsReq request = new GetOffice365PseudoClientsReq();
                        
            return Ok(new CVOffice365().GetSharePointOnPremClients(request));
        }
    }
}
