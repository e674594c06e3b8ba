/*
 * Reads and replaces the application catalogue, looks up the hash for an application version, and
 * uploads builds. The catalogue travels as a dictionary keyed by application id in both
 * directions. Updates therefore convert the caller's list into that shape before posting.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using QuabeVio.Shared.Data.Accounts;
using QuabeVio.Shared.Data.Applications;
using QuabeVio.Shared.Utils;

namespace QuabeVio.Shared.API
{
    public static class ApplicationsApi
    {
        public static async Task<Dictionary<string, ApplicationInfo>> GetApplications(PlayerAuthenticationInfo authInfo)
        {
            return await HttpUtils.GetJson<Dictionary<string, ApplicationInfo>>(authInfo, "applications", null) ?? new Dictionary<string, ApplicationInfo>();
        }

        public static async Task UpdateApplications(PlayerAuthenticationInfo authInfo, List<ApplicationInfo> newApplications)
        {
            // ToDictionary throws if the list is null or two applications share an id, before
            // anything is sent.
            string response = await HttpUtils.SetString(authInfo, "applications", Newtonsoft.Json.JsonConvert.SerializeObject(newApplications.ToDictionary((ApplicationInfo x) => x.Id, (ApplicationInfo x) => x)));
            // Any non-empty reply is treated as an error message and thrown, so success means the
            // server answered with an empty string.
            if (response != "")
            {
                throw new System.Exception(response);
            }
        }

        public static async Task<string> GetAppVersionHash(string applicationName, string version)
        {
            // Sent without a session; the name and version are the only parameters.
            return await HttpUtils.GetString(PlayerAuthenticationInfo.Unauthenticated, "applications/versionHash", new Dictionary<string, string>
            {
                {
                    "name",
                    applicationName
                },
                {
                    "version",
                    version
                }
            });
        }

        public static async Task UploadBuild(PlayerAuthenticationInfo authInfo, ApplicationInfo application, ApplicationBranch applicationBranch, string source, System.Action<int> OnProgressUpdate)
        {
            // The upload is named by application id and branch name joined with a hyphen, so app1
            // and main give app1-main.
            await HttpUtils.Upload("application-builds", source, application.Id + "-" + applicationBranch.Name, OnProgressUpdate);
        }
    }
}
