/*
 * Declares the message classes, grouped by namespace, that the handlers and CVServer read and
 * write. They carry no logic beyond two setters that record whether a property was assigned.
 * Classes deriving from ProcessingInfoBase are the ones that can pass through CVServer.Process.
 */
using System.Collections.Generic;
using AppMsg;
using CvEntitiesMsg;
using WebHandlerCore;

namespace WebHandlerCore
{
    /// <summary>
    /// Common base for messages sent to and returned from CVServer.Process via ProcessMessage.
    /// </summary>
    public class ProcessingInfoBase
    {
    }
}

namespace WebParamsParser
{
}

namespace WebServiceCore.Properties
{
}

namespace CvEntitiesMsg
{
    public class SubClientEntity
    {
        public int subclientId { get; set; }
        /// <summary>
        /// Any assignment, even 0, sets isclientIdSet, so the flag tells an explicit zero apart
        /// from the default.
        /// </summary>
        public int clientId { get; set { field = value; isclientIdSet = true; } }
        public bool isclientIdSet { get; set; }
    }

    public class UserEntity
    {
        public string userGUID { get; set; }
    }
}

namespace IdaMsg
{
    public enum CloudAppDiscoverByType
    {
        BY_CLIENT
    }

    /// <summary>
    /// A subclientId of 0 counts as unassociated in GetOffice365Overview.
    /// </summary>
    public class UserAccount
    {
        public UserEntity user { get; set; }
        public int clientId { get; set; }
        public int subclientId { get; set; }
        public int planId { get; set; }
    }

    public class CloudAppPolicyAssociation
    {
        public SubClientEntity subclientEntity { get; set; }
        public List<UserAccount> userAccounts { get; set; }
        public int planId { get; set; }
    }

    public class GetCloudAppPolicyAssociationReq
    {
        public CloudAppDiscoverByType discoverByType { get; set; }
        public CloudAppPolicyAssociation cloudAppAssociation { get; set; }
    }

    public class SetCloudAppPolicyAssociationReq
    {
        public CloudAppPolicyAssociation cloudAppAssociation { get; set; }
    }

    /// <summary>
    /// Adds nothing; the handler tells Update from Set only by which method receives it.
    /// </summary>
    public class UpdateCloudAppPolicyAssociationReq : SetCloudAppPolicyAssociationReq
    {
    }

    /// <summary>
    /// Process fills userAccounts with the users of clientId and returns this same object.
    /// </summary>
    public class CloudAppDiscoverReq : ProcessingInfoBase
    {
        public int clientId { get; set; }
        public List<UserAccount> userAccounts { get; set; }
    }

    public class GetOneDriveAllUsersReq
    {
        /// <summary>
        /// Unlike clientId, the flag tracks non-null, so assigning null resets it to false.
        /// </summary>
        public SubClientEntity subclientEntity { get; set { field = value; issubclientEntitySet = value != null; } }
        public bool issubclientEntitySet { get; set; }
    }
}

namespace CVGuiMsg
{
    /// <summary>
    /// new GenericResp(), with errorCode 0 and a null message, is the success reply.
    /// </summary>
    public class GenericResp : ProcessingInfoBase
    {
        public int errorCode { get; set; }
        public string errorMessage { get; set; }
    }

    public enum Office365ClientOperation
    {
        OFFICE365CLIENTOP_SETTINGS,
        OFFICE365CLIENTOP_CONNECTIONPROPS
    }

    public enum Office365AgentTypes
    {
        CVGUI_CLOUD_APP_GET_BY_APP
    }

    public class GetOffice365PseudoClientsReq
    {
        public List<Office365AgentTypes> agentType { get; set; }
        public int countO365Clients { get; set; }
    }

    /// <summary>
    /// Process casts any request that is not a CloudAppDiscoverReq to this type.
    /// </summary>
    public class Office365JobResultDirectoryUpdateReq : ProcessingInfoBase
    {
        public int clientId { get; set; }
        public string jobResultsDir { get; set; }
    }

    public class Office365Client
    {
        public int clientId { get; set; }
        public string clientName { get; set; }
        public int appType { get; set; }
        /// <summary>
        /// Compared with Office365AgentTypes by casting.
        /// </summary>
        public int agentType { get; set; }
        public int backupsetId { get; set; }
        public string jobResultsDir { get; set; }
        /// <summary>
        /// Starts empty, so a client read from JSON without azureApps still supports RemoveAll and
        /// Add.
        /// </summary>
        public List<AzureApp> azureApps { get; set; } = new List<AzureApp>();
    }

    public class MemberServer
    {
        public string clientName { get; set; }
        public int cloudType { get; set; }
    }
}

namespace AppMsg
{
    public class AzureApp
    {
        public string appId { get; set; }
    }

    public class GetExchangeCloudAppUserRequest
    {
        public SubClientEntity subclientEntity { get; set; }
        public UserEntity user { get; set; }
    }

    public class UpdateInstancePropertiesRequest
    {
        public int clientId { get; set; }
        public AzureApp azureApp { get; set; }
    }
}
