using System.Collections.Generic;
using System.Threading.Tasks;
using QuabeVio.Shared.Data.Comments;

namespace QuabeVio.Shared.API
{
    // Which thread the engine is showing, and how to get at it, so the engine knows nothing about
    // where the thread lives.
    public interface ICommentThreadSource
    {
        /// <summary>
        /// The engine goes only through this interface, so each backing store supplies its own
        /// implementation.
        /// </summary>
        Task<CommentThreadLoad?> Load();
        /// <summary>
        /// A null parentId posts at top level. Error carries the server's outcome next to the
        /// result.
        /// </summary>
        Task<(ThreadComment? Posted, string Error)> Post(string body, string? parentId);
        Task<string> Edit(string id, string body);
        Task<string> Delete(string id);
        /// <summary>
        /// Reactions may be null when the reaction failed. Error then says why.
        /// </summary>
        Task<(List<CommentReaction>? Reactions, string Error)> React(string id, string emoji);
        Task<List<string>> Reactors(string id, string emoji);
    }
}
