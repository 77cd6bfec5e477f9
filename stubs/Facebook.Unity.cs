// Stand-in for the Facebook SDK (namespace Facebook.Unity), a sign-in service that is not rebuilt: nobody is ever logged in.
using System.Collections.Generic;

namespace Facebook.Unity
{
    public enum HttpMethod { GET, POST, DELETE }

    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public interface IResult
    {
        string Error { get; }
        string RawResult { get; }
    }

    public interface IGraphResult : IResult
    {
    }

    public static class FB
    {
        public static bool IsLoggedIn => false;

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback, IDictionary<string, string> formData)
        {
            callback(new GraphResult());
        }

        class GraphResult : IGraphResult
        {
            public string Error => "Nobody is logged in to Facebook";
            public string RawResult => null;
        }
    }
}
