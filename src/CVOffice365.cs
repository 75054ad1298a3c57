/*
 * Answers Office 365 cloud-app queries from the clients, users and member servers held by
 * CVServer.Instance. Reads filter those lists. Set and Update association both go through
 * AssociateUsers, which resolves every requested account before changing any, so one unknown GUID
 * leaves all records untouched. Writes change the shared objects in place, so later calls in the
 * same process see them. Lookup failures in the write paths return a GenericResp with errorCode 1.
 */
using System.Collections.Generic;
using CVGuiMsg;
using IdaMsg;
using AppMsg;
using CvEntitiesMsg;
using WebHandlerCore;

namespace GALLANIX.WebServer.Handlers
{
    // userId, localeId and the overview's mode serve what the stand-in server lacks, and go unused.
    public class CVOffice365
    {
        /// <summary>
        /// Mode value for which UpdateOneDriveV1AzureProperties only removes the app and adds
        /// nothing.
        /// </summary>
        private const int DeleteMode = 2;
        /// <summary>
        /// appType value matched by GetSharePointOnPremClients.
        /// </summary>
        private const int SharePointServerAppType = 200;

        /// <summary>
        /// Instance is static readonly, so every CVOffice365 object reads and mutates the same
        /// lists.
        /// </summary>
        private readonly CVServer server = CVServer.Instance;

        public List<UserAccount> GetCloudAppsUserPolicyAssociation(GetCloudAppPolicyAssociationReq request, int userId, int localeId)
        {
            int subclientId = request.cloudAppAssociation.subclientEntity.subclientId;
            return server.users.FindAll(u => u.subclientId == subclientId);
        }

        public GenericResp SetCloudAppsUserPolicyAssociation(SetCloudAppPolicyAssociationReq request, int userId, int localeId)
        {
            return AssociateUsers(request.cloudAppAssociation, false);
        }

        public GenericResp UpdateCloudAppsUserPolicyAssociation(UpdateCloudAppPolicyAssociationReq request, int userId, int localeId)
        {
            return AssociateUsers(request.cloudAppAssociation, true);
        }

        /// <summary>
        /// With onlyAssociated false (Set), any user with the GUID is matched and moved. With true
        /// (Update), the user must already sit on the target subclient. Example: user G on
        /// subclient 5, request for subclient 7: Set moves G to 7, while Update returns "User G is
        /// not found".
        /// </summary>
        private GenericResp AssociateUsers(CloudAppPolicyAssociation association, bool onlyAssociated)
        {
            int subclientId = association.subclientEntity.subclientId;
            // ConvertAll keeps order, so a null's index is also the index into
            // association.userAccounts, which lets the error name the GUID. Duplicate GUIDs map to
            // the same record.
            List<UserAccount> users = association.userAccounts.ConvertAll(a => server.users.Find(u => u.user.userGUID == a.user.userGUID && (!onlyAssociated || u.subclientId == subclientId)));
            // Only the first missing account is reported.
            int missing = users.IndexOf(null);
            if (missing >= 0)
            {
                return new GenericResp { errorCode = 1, errorMessage = $"User {association.userAccounts[missing].user.userGUID} is not found" };
            }

            // planId is copied as given, including 0.
            users.ForEach(u => { u.subclientId = subclientId; u.planId = association.planId; });
            return new GenericResp();
        }

        public List<UserAccount> GetOneDriveClientUsers(GetOneDriveAllUsersReq request)
        {
            // Only the subclient entity's clientId is compared.
            return server.users.FindAll(u => u.clientId == request.subclientEntity.clientId);
        }

        public List<MemberServer> GetO365MemberServers(int userId, int cloudType)
        {
            return server.memberServers.FindAll(m => m.cloudType == cloudType);
        }

        public UserAccount GetOffice365User(GetExchangeCloudAppUserRequest request)
        {
            // Both GUID and subclientId must match; otherwise null is returned.
            return server.users.Find(u => u.user.userGUID == request.user.userGUID && u.subclientId == request.subclientEntity.subclientId);
        }

        /// <summary>
        /// Removes every app whose appId equals the appId argument, then adds request.azureApp
        /// unless mode is DeleteMode. Passing the app's own id with any other mode therefore
        /// replaces it.
        /// </summary>
        public GenericResp UpdateOneDriveV1AzureProperties(UpdateInstancePropertiesRequest request, int mode, string appId)
        {
            Office365Client client = server.clients.Find(c => c.clientId == request.clientId);
            if (client == null)
            {
                return new GenericResp { errorCode = 1, errorMessage = $"Client {request.clientId} is not found" };
            }

            client.azureApps.RemoveAll(a => a.appId == appId);
            if (mode != DeleteMode)
            {
                client.azureApps.Add(request.azureApp);
            }

            return new GenericResp();
        }

        public List<Office365Client> GetO365CloudAppsPseudoClients(int appType)
        {
            return server.clients.FindAll(c => c.appType == appType);
        }

        public List<AzureApp> GetOffice365ConnectionProperties(int clientId, int userId)
        {
            // An unknown clientId gives null rather than an empty list.
            return GetOffice365ClientProps(clientId, Office365ClientOperation.OFFICE365CLIENTOP_CONNECTIONPROPS)?.azureApps;
        }

        public Office365Client GetOffice365ClientInfo(int backupsetId, int userId)
        {
            // Returns the first client with this backupsetId, or null.
            return server.clients.Find(c => c.backupsetId == backupsetId);
        }

        public Office365Client GetOffice365ClientProps(int clientId, Office365ClientOperation operation)
        {
            return server.clients.Find(c => c.clientId == clientId);
        }

        public object GetOffice365PseudoClients(GetOffice365PseudoClientsReq request)
        {
            // CVGUI_CLOUD_APP_GET_BY_APP selects all clients and returns server.clients itself.
            // Otherwise each client's int agentType is cast to the enum and checked against the
            // list.
            List<Office365Client> clients = request.agentType.Contains(Office365AgentTypes.CVGUI_CLOUD_APP_GET_BY_APP)
                ? server.clients
                : server.clients.FindAll(c => request.agentType.Contains((Office365AgentTypes)c.agentType));
            // A nonzero flag returns an int count instead of the list, hence the object return
            // type.
            if (request.countO365Clients != 0)
            {
                return clients.Count;
            }

            return clients;
        }

        public object GetOffice365Overview(int backupsetId, int userId, int mode)
        {
            Office365Client client = GetOffice365ClientInfo(backupsetId, userId);
            List<UserAccount> users = server.users.FindAll(u => u.clientId == client.clientId);
            // Example: three users on the client, one with subclientId 0, gives totalUsers 3 and
            // associatedUsers 2.
            return new { totalUsers = users.Count, associatedUsers = users.FindAll(u => u.subclientId != 0).Count };
        }

        public List<Office365Client> GetSharePointOnPremClients(GetOffice365PseudoClientsReq request)
        {
            return server.clients.FindAll(c => c.appType == SharePointServerAppType);
        }
    }
}
