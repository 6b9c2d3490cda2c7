/*
 * Declares the REST request methods and interfaces for typed responses with a status and error
 * details, and for nested results with named array and count fields.
 */
using System.Net;

namespace RESTClient
{
    public enum Method { GET, POST, PATCH, DELETE, PUT };

    public interface INestedResults<T>
    {
        string GetArrayField();
        string GetCountField();
        void SetArray(T[] array);
        void SetCount(uint count);
    }

    public interface IRestResponse<T>
    {
        bool IsError { get; }
        string ErrorMessage { get; }
        string Url { get; }
        HttpStatusCode StatusCode { get; }
        string Content { get; }
        T Data { get; }
    }
}
