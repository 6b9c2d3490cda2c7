// Stand-in for the AWS Mobile SDK for Unity (Amazon.S3, .Model): buckets read from a local folder, {persistentDataPath}/aws/s3/{bucket}/{key}.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Amazon.Runtime;
using Amazon.S3.Model;

namespace Amazon.S3
{
    public interface IAmazonS3 : IDisposable
    {
        void GetObjectAsync(string bucketName, string key, AmazonServiceCallback<GetObjectRequest, GetObjectResponse> callback, AsyncOptions options = null);
        void ListObjectsAsync(ListObjectsRequest request, AmazonServiceCallback<ListObjectsRequest, ListObjectsResponse> callback, AsyncOptions options = null);
    }

    public class AmazonS3Exception : AmazonServiceException
    {
        public AmazonS3Exception(string message, string errorCode, System.Net.HttpStatusCode status) : base(message, errorCode, status) { }
    }

    /// <summary>
    /// S3 over a folder: bucket "b" is the folder {persistentDataPath}/aws/s3/b and an object's key is its path below
    /// it ('/'-separated). A bucket name with a '/' (as "bucket/folder") reads below that folder, as the path-style
    /// request it makes would. Answers come on the player loop's next frame.
    /// </summary>
    public class AmazonS3Client : IAmazonS3
    {
        readonly AWSCredentials credentials;

        /// <summary>
        /// The region is checked for null and then ignored, so every region reads the same s3
        /// folder, where the SDK client sends its requests to that region's endpoint.
        /// </summary>
        public AmazonS3Client(AWSCredentials credentials, RegionEndpoint region)
        {
            this.credentials = credentials ?? throw new ArgumentNullException(nameof(credentials));
            if (region == null) throw new ArgumentNullException(nameof(region));
        }

        static string Root => ServiceCalls.DataFolder("s3");

        static string BucketFolder(string bucket)
        {
            if (string.IsNullOrEmpty(bucket)) throw new AmazonS3Exception("The specified bucket is not valid.", "InvalidBucketName", System.Net.HttpStatusCode.BadRequest);
            var parts = bucket.Split('/');
            var root = Path.Combine(Root, parts[0]);
            if (!Directory.Exists(root)) throw new AmazonS3Exception("The specified bucket does not exist", "NoSuchBucket", System.Net.HttpStatusCode.NotFound);
            return parts.Skip(1).Aggregate(root, Path.Combine);
        }

        void Call<TReq, TResp>(TReq request, Func<TResp> work, Func<TResp> onError, AmazonServiceCallback<TReq, TResp> callback, AsyncOptions options)
            where TReq : AmazonWebServiceRequest where TResp : AmazonWebServiceResponse
        {
            ServiceCalls.Answer(() =>
            {
                TResp response; Exception error = null;
                try
                {
                    var net = ServiceCalls.NetworkError();
                    if (net != null) throw net;
                    // The credentials are fetched only so that a failing provider becomes the
                    // call's error; nothing is signed with them, unlike the SDK, which signs each
                    // request.
                    credentials.GetCredentials();
                    response = work();
                }
                catch (Exception ex) { error = ex; response = onError(); }
                callback?.Invoke(new AmazonServiceResult<TReq, TResp>(request, response, error, options?.State));
            });
        }

        public void GetObjectAsync(string bucketName, string key, AmazonServiceCallback<GetObjectRequest, GetObjectResponse> callback, AsyncOptions options = null)
        {
            var request = new GetObjectRequest { BucketName = bucketName, Key = key };
            // On an error the answer carries the error and a response without a stream.
            Call(request, () =>
            {
                if (string.IsNullOrEmpty(key)) throw new AmazonS3Exception("The specified key does not exist.", "NoSuchKey", System.Net.HttpStatusCode.NotFound);
                var path = Path.Combine(BucketFolder(bucketName), key.Replace('/', Path.DirectorySeparatorChar));
                if (!File.Exists(path)) throw new AmazonS3Exception("The specified key does not exist.", "NoSuchKey", System.Net.HttpStatusCode.NotFound);
                return new GetObjectResponse
                {
                    BucketName = bucketName, Key = key, ResponseStream = new MemoryStream(File.ReadAllBytes(path)),
                };
            }, () => new GetObjectResponse { BucketName = bucketName, Key = key }, callback, options);
        }

        public void ListObjectsAsync(ListObjectsRequest request, AmazonServiceCallback<ListObjectsRequest, ListObjectsResponse> callback, AsyncOptions options = null)
        {
            Call(request, () =>
            {
                var folder = BucketFolder(request.BucketName);
                var response = new ListObjectsResponse();
                // One answer lists up to 1000 keys, in key order, as S3 does.
                var files = Directory.Exists(folder) ? Directory.GetFiles(folder, "*", SearchOption.AllDirectories) : new string[0];
                // Keys past the first 1000 can't be reached: the request has no marker and the
                // response no truncation flag, where S3 pages through a bucket with them.
                foreach (var f in files.Select(f => (file: f, key: Path.GetRelativePath(folder, f).Replace(Path.DirectorySeparatorChar, '/')))
                                       .OrderBy(k => k.key, StringComparer.Ordinal).Take(1000))
                    response.S3Objects.Add(new S3Object { BucketName = request.BucketName, Key = f.key, Size = new FileInfo(f.file).Length });
                return response;
            }, () => null, callback, options);
        }

        public void Dispose() { }
    }
}

namespace Amazon.S3.Model
{
    public class GetObjectRequest : AmazonWebServiceRequest
    {
        public string BucketName { get; set; }
        public string Key { get; set; }
    }

    public class GetObjectResponse : AmazonWebServiceResponse, IDisposable
    {
        public string BucketName { get; set; }
        public string Key { get; set; }
        public Stream ResponseStream { get; set; }
        public void Dispose() => ResponseStream?.Dispose();
    }

    public class ListObjectsRequest : AmazonWebServiceRequest
    {
        public string BucketName { get; set; }
    }

    public class ListObjectsResponse : AmazonWebServiceResponse
    {
        public List<S3Object> S3Objects { get; set; } = new List<S3Object>();
    }

    public class S3Object
    {
        public string BucketName { get; set; }
        public string Key { get; set; }
        public long Size { get; set; }
    }
}
