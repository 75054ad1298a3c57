// Stand-in for the backup server, which commands other machines and is not rebuilt here.
// It keeps its database, read once from server.json, in memory for the life of the process.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using CVGuiMsg;
using IdaMsg;

namespace WebHandlerCore
{
    public class CVServer
    {
        public static readonly CVServer Instance = JsonSerializer.Deserialize<CVServer>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "server.json")));

        public List<Office365Client> clients { get; set; }
        public List<UserAccount> users { get; set; }
        public List<MemberServer> memberServers { get; set; }

        public ProcessingInfoBase Process(ProcessingInfoBase request, Type responseType)
        {
            if (request is CloudAppDiscoverReq discover)
            {
                discover.userAccounts = users.FindAll(u => u.clientId == discover.clientId);
                return discover;
            }

            Office365JobResultDirectoryUpdateReq move = (Office365JobResultDirectoryUpdateReq)request;
            Office365Client client = clients.Find(c => c.clientId == move.clientId);
            if (client == null)
            {
                return new GenericResp { errorCode = 1, errorMessage = $"Client {move.clientId} is not found" };
            }

            client.jobResultsDir = move.jobResultsDir;
            return new GenericResp();
        }
    }

    // Stand-in for the sign-in service, which is not rebuilt: every request gets the one administrator session.
    public class WebSessionInfo
    {
        public int LocaleId { get; set; }

        public void GetLoggedInUserInfo(out Guid sessionGuid, out int userId, out string userName)
        {
            sessionGuid = Guid.Empty;
            userId = 1;
            userName = "admin";
        }
    }
}
