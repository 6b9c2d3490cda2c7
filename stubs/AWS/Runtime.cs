// Stand-in for the AWS Mobile SDK for Unity (Amazon, Amazon.Runtime): regions, credentials, callback results and service errors.
using System;
using UnityEngine;

namespace Amazon
{
    /// <summary>An AWS region. Each region keeps its own local tables (see DynamoDBv2/LocalTables).</summary>
    public class RegionEndpoint
    {
        public static readonly RegionEndpoint USEast1 = new RegionEndpoint("us-east-1", "US East (Virginia)");
        public static readonly RegionEndpoint USWest1 = new RegionEndpoint("us-west-1", "US West (N. California)");
        public static readonly RegionEndpoint USWest2 = new RegionEndpoint("us-west-2", "US West (Oregon)");

        RegionEndpoint(string systemName, string displayName) { SystemName = systemName; DisplayName = displayName; }
        public string SystemName { get; }
        public string DisplayName { get; }
    }
}

namespace Amazon.Runtime
{
    /// <summary>Options of an async call: State comes back in the result.</summary>
    public class AsyncOptions
    {
        public object State { get; set; }
    }

    public abstract class AWSCredentials
    {
        public abstract ImmutableCredentials GetCredentials();
    }

    public class ImmutableCredentials
    {
        public ImmutableCredentials(string awsAccessKeyId, string awsSecretAccessKey, string token)
        { AccessKey = awsAccessKeyId; SecretKey = awsSecretAccessKey; Token = token; }
        public string AccessKey { get; }
        public string SecretKey { get; }
        public string Token { get; }
    }

    public abstract class AmazonWebServiceRequest { }
    public abstract class AmazonWebServiceResponse { }

    /// <summary>An error answered by a service (the stand-ins use the SDK's error codes and messages).</summary>
    public class AmazonServiceException : Exception
    {
        public AmazonServiceException(string message, Exception inner) : base(message, inner) { }
        public AmazonServiceException(string message, string errorCode, System.Net.HttpStatusCode statusCode) : base(message)
        { ErrorCode = errorCode; StatusCode = statusCode; }
        public string ErrorCode { get; set; }
        public System.Net.HttpStatusCode StatusCode { get; set; } = System.Net.HttpStatusCode.BadRequest;
    }

    public class AmazonServiceResult<TRequest, TResponse>
        where TRequest : AmazonWebServiceRequest where TResponse : AmazonWebServiceResponse
    {
        public AmazonServiceResult(TRequest request, TResponse response, Exception exception, object state)
        { Request = request; Response = response; Exception = exception; this.state = state; }
        public TRequest Request { get; internal set; }
        public TResponse Response { get; internal set; }
        public Exception Exception { get; internal set; }
        public object state { get; internal set; }
    }

    public delegate void AmazonServiceCallback<TRequest, TResponse>(AmazonServiceResult<TRequest, TResponse> responseObject)
        where TRequest : AmazonWebServiceRequest where TResponse : AmazonWebServiceResponse;

    /// <summary>How the stand-in answers: the work and the callback run on the player loop's next frame, as the SDK's
    /// Unity dispatcher does; an exception thrown by the callback is logged and does not stop the loop.</summary>
    internal static class ServiceCalls
    {
        internal static void Answer(Action work)
        {
            Engine.RunLater(() =>
            {
                try { work(); }
                catch (Exception ex) { Debug.LogException(ex); }
            });
        }

        /// <summary>The device has no network: the SDK's HTTP layer fails before reaching the service.</summary>
        internal static Exception NetworkError()
        {
            if (Application.internetReachability != NetworkReachability.NotReachable) return null;
            return new AmazonServiceException("Unable to connect to the remote server: the network is not reachable",
                new System.Net.WebException("NameResolutionFailure", System.Net.WebExceptionStatus.NameResolutionFailure));
        }

        /// <summary>
        /// Folder that holds one service's local data: {CLOUD_DATA_FOLDER or persistentDataPath/aws}/{parts...}; the
        /// environment variable lets two runs on different player folders share one cloud.
        /// </summary>
        internal static string DataFolder(params string[] parts)
        {
            var path = Environment.GetEnvironmentVariable("CLOUD_DATA_FOLDER");
            if (string.IsNullOrEmpty(path)) path = System.IO.Path.Combine(Application.persistentDataPath, "aws");
            foreach (var p in parts) path = System.IO.Path.Combine(path, p);
            return path;
        }
    }
}
