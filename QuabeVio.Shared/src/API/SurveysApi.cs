/*
 * Admin client for survey prompts. GetView and GetPrompt read through HttpUtils.GetJson with the
 * prompt id in the query. Save, toggle and delete send JSON bodies through HttpUtils.SetString and
 * return its reply text, turning a null reply into an empty string. A null prompt id is always
 * sent as an empty string.
 */
using QuabeVio.Shared.Data.Accounts;
using QuabeVio.Shared.Data.Surveys;
using QuabeVio.Shared.Utils;
using Newtonsoft.Json;

namespace QuabeVio.Shared.API
{
    public static class SurveysApi
    {
        public static async Task<SurveyAdminView> GetView(PlayerAuthenticationInfo? authInfo, string? promptId, int days)
        {
            // days is sent as decimal text, and a null view becomes an empty SurveyAdminView.
            SurveyAdminView? view = await HttpUtils.GetJson<SurveyAdminView>(authInfo, "surveys", new Dictionary<string, string>
            {
                ["id"] = promptId ?? "",
                ["days"] = days.ToString()
            });
            return view ?? new SurveyAdminView();
        }

        public static async Task<SurveyPromptEdit?> GetPrompt(PlayerAuthenticationInfo? authInfo, string? promptId)
        {
            // Unlike GetView, this method passes a null reply to the caller as null.
            return await HttpUtils.GetJson<SurveyPromptEdit>(authInfo, "surveys/prompt", new Dictionary<string, string>
            {
                ["id"] = promptId ?? ""
            });
        }

        public static async Task<string> SavePrompt(PlayerAuthenticationInfo? authInfo, SurveyPromptEdit prompt)
        {
            return await HttpUtils.SetString(authInfo, "surveys/prompt", JsonConvert.SerializeObject(prompt)) ?? "";
        }

        public static async Task<string> TogglePrompt(PlayerAuthenticationInfo? authInfo, string? promptId)
        {
            // Toggle and delete send the id inside a JSON object body, not in the query string.
            return await HttpUtils.SetString(authInfo, "surveys/toggle", JsonConvert.SerializeObject(new Dictionary<string, string>
            {
                ["id"] = promptId ?? ""
            })) ?? "";
        }

        public static async Task<string> DeletePrompt(PlayerAuthenticationInfo? authInfo, string? promptId)
        {
            return await HttpUtils.SetString(authInfo, "surveys/deletePrompt", JsonConvert.SerializeObject(new Dictionary<string, string>
            {
                ["id"] = promptId ?? ""
            })) ?? "";
        }
    }
}
