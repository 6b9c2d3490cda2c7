// Stand-in for the AWS Mobile SDK for Unity (Amazon.DynamoDBv2, .Model): the low-level DynamoDB client's requests, answered by the local tables.
using System;
using System.Collections.Generic;
using Amazon.Runtime;

namespace Amazon.DynamoDBv2
{
    /// <summary>The SDK's string constants (ConstantClass): compare by value, convert from a string.</summary>
    public class ReturnConsumedCapacity
    {
        public static readonly ReturnConsumedCapacity INDEXES = new ReturnConsumedCapacity("INDEXES");
        public static readonly ReturnConsumedCapacity NONE = new ReturnConsumedCapacity("NONE");
        public static readonly ReturnConsumedCapacity TOTAL = new ReturnConsumedCapacity("TOTAL");
        public ReturnConsumedCapacity(string value) { Value = value; }
        public string Value { get; }
        public override string ToString() => Value;
        /// <summary>
        /// Neither constant class here overrides Equals or ==, so a value converted from a string
        /// is a new instance that is not equal to the static field with the same text; the SDK's
        /// ConstantClass compares by value.
        /// </summary>
        public static implicit operator ReturnConsumedCapacity(string value) => value == null ? null : new ReturnConsumedCapacity(value);
    }

    public class ComparisonOperator
    {
        public static readonly ComparisonOperator EQ = new ComparisonOperator("EQ");
        public static readonly ComparisonOperator NE = new ComparisonOperator("NE");
        public static readonly ComparisonOperator LE = new ComparisonOperator("LE");
        public static readonly ComparisonOperator LT = new ComparisonOperator("LT");
        public static readonly ComparisonOperator GE = new ComparisonOperator("GE");
        public static readonly ComparisonOperator GT = new ComparisonOperator("GT");
        public static readonly ComparisonOperator BEGINS_WITH = new ComparisonOperator("BEGINS_WITH");
        public static readonly ComparisonOperator BETWEEN = new ComparisonOperator("BETWEEN");
        public ComparisonOperator(string value) { Value = value; }
        public string Value { get; }
        public override string ToString() => Value;
        /// <summary>
        /// As above, there is no value equality. Only eight operators are defined here, while the
        /// SDK also has IN, CONTAINS, NOT_CONTAINS, NULL and NOT_NULL.
        /// </summary>
        public static implicit operator ComparisonOperator(string value) => value == null ? null : new ComparisonOperator(value);
    }

    public interface IAmazonDynamoDB : IDisposable
    {
        void QueryAsync(Model.QueryRequest request, AmazonServiceCallback<Model.QueryRequest, Model.QueryResponse> callback, AsyncOptions options = null);
        void ScanAsync(Model.ScanRequest request, AmazonServiceCallback<Model.ScanRequest, Model.ScanResponse> callback, AsyncOptions options = null);
        void UpdateItemAsync(Model.UpdateItemRequest request, AmazonServiceCallback<Model.UpdateItemRequest, Model.UpdateItemResponse> callback, AsyncOptions options = null);
        void BatchWriteItemAsync(Dictionary<string, List<Model.WriteRequest>> requestItems, AmazonServiceCallback<Model.BatchWriteItemRequest, Model.BatchWriteItemResponse> callback, AsyncOptions options = null);
    }

    public class AmazonDynamoDBException : AmazonServiceException
    {
        public AmazonDynamoDBException(string message, string errorCode = "ValidationException") : base(message, errorCode, System.Net.HttpStatusCode.BadRequest) { }
    }

    /// <summary>
    /// The DynamoDB client of one region, over the local tables of that region (LocalTables). Each call is answered on
    /// the player loop's next frame.
    /// </summary>
    public class AmazonDynamoDBClient : IAmazonDynamoDB
    {
        public AmazonDynamoDBClient(AWSCredentials credentials, RegionEndpoint region)
        {
            Credentials = credentials ?? throw new ArgumentNullException(nameof(credentials));
            Region = region ?? throw new ArgumentNullException(nameof(region));
        }

        internal AWSCredentials Credentials { get; }
        internal RegionEndpoint Region { get; }
        internal LocalTables Tables => LocalTables.For(Region);

        /// <summary>Runs one call: network and credentials first (as the SDK signs every request), then the work.</summary>
        internal void Call<TReq, TResp>(TReq request, Func<TResp> work, AmazonServiceCallback<TReq, TResp> callback, AsyncOptions options)
            where TReq : AmazonWebServiceRequest where TResp : AmazonWebServiceResponse
        {
            ServiceCalls.Answer(() =>
            {
                TResp response = null; Exception error = null;
                try
                {
                    Credentials.GetCredentials();
                    response = work();
                }
                catch (Exception ex) { error = ex; }
                callback?.Invoke(new AmazonServiceResult<TReq, TResp>(request, response, error, options?.State));
            });
        }

        public void QueryAsync(Model.QueryRequest request, AmazonServiceCallback<Model.QueryRequest, Model.QueryResponse> callback, AsyncOptions options = null)
            => Call(request, () => Tables.Query(request), callback, options);

        public void ScanAsync(Model.ScanRequest request, AmazonServiceCallback<Model.ScanRequest, Model.ScanResponse> callback, AsyncOptions options = null)
            => Call(request, () => Tables.Scan(request), callback, options);

        public void UpdateItemAsync(Model.UpdateItemRequest request, AmazonServiceCallback<Model.UpdateItemRequest, Model.UpdateItemResponse> callback, AsyncOptions options = null)
            => Call(request, () => Tables.UpdateItem(request), callback, options);

        public void BatchWriteItemAsync(Dictionary<string, List<Model.WriteRequest>> requestItems, AmazonServiceCallback<Model.BatchWriteItemRequest, Model.BatchWriteItemResponse> callback, AsyncOptions options = null)
        {
            var request = new Model.BatchWriteItemRequest { RequestItems = requestItems };
            Call(request, () => Tables.BatchWriteItem(request), callback, options);
        }

        /// <summary>
        /// Dispose releases nothing in this stub.
        /// </summary>
        public void Dispose() { }
    }
}

namespace Amazon.DynamoDBv2.Model
{
    /// <summary>One attribute's value: a string (S) or a number (N, kept as text).</summary>
    public class AttributeValue
    {
        /// <summary>
        /// Only the string and number types exist here; the SDK's AttributeValue also carries B,
        /// BOOL, NULL, L, M and the set types SS, NS and BS.
        /// </summary>
        public string S { get; set; }
        public string N { get; set; }
        public override string ToString() => S != null ? "{S: " + S + "}" : N != null ? "{N: " + N + "}" : "{}";
    }

    public class Condition
    {
        public ComparisonOperator ComparisonOperator { get; set; }
        public List<AttributeValue> AttributeValueList { get; set; } = new List<AttributeValue>();
    }

    public class ResourceNotFoundException : AmazonDynamoDBException
    {
        public ResourceNotFoundException(string message) : base(message, "ResourceNotFoundException") { }
    }

    public class QueryRequest : AmazonWebServiceRequest
    {
        public string TableName { get; set; }
        public string IndexName { get; set; }
        public string KeyConditionExpression { get; set; }
        public Dictionary<string, Condition> KeyConditions { get; set; } = new Dictionary<string, Condition>();
        public string FilterExpression { get; set; }
        public string ProjectionExpression { get; set; }
        public Dictionary<string, string> ExpressionAttributeNames { get; set; } = new Dictionary<string, string>();
        public Dictionary<string, AttributeValue> ExpressionAttributeValues { get; set; } = new Dictionary<string, AttributeValue>();
        public Dictionary<string, AttributeValue> ExclusiveStartKey { get; set; } = new Dictionary<string, AttributeValue>();
        public bool ScanIndexForward { get; set; } = true;
        public int Limit { get; set; }
        public ReturnConsumedCapacity ReturnConsumedCapacity { get; set; }
    }

    public class QueryResponse : AmazonWebServiceResponse
    {
        public List<Dictionary<string, AttributeValue>> Items { get; set; } = new List<Dictionary<string, AttributeValue>>();
        public Dictionary<string, AttributeValue> LastEvaluatedKey { get; set; } = new Dictionary<string, AttributeValue>();
    }

    public class ScanRequest : AmazonWebServiceRequest
    {
        public string TableName { get; set; }
        public string FilterExpression { get; set; }
        public string ProjectionExpression { get; set; }
        public Dictionary<string, string> ExpressionAttributeNames { get; set; } = new Dictionary<string, string>();
        public Dictionary<string, AttributeValue> ExpressionAttributeValues { get; set; } = new Dictionary<string, AttributeValue>();
        public Dictionary<string, AttributeValue> ExclusiveStartKey { get; set; } = new Dictionary<string, AttributeValue>();
        public int Limit { get; set; }
    }

    public class ScanResponse : AmazonWebServiceResponse
    {
        public List<Dictionary<string, AttributeValue>> Items { get; set; } = new List<Dictionary<string, AttributeValue>>();
        public Dictionary<string, AttributeValue> LastEvaluatedKey { get; set; } = new Dictionary<string, AttributeValue>();
    }

    public class UpdateItemRequest : AmazonWebServiceRequest
    {
        public string TableName { get; set; }
        public Dictionary<string, AttributeValue> Key { get; set; } = new Dictionary<string, AttributeValue>();
        public string UpdateExpression { get; set; }
        public Dictionary<string, string> ExpressionAttributeNames { get; set; } = new Dictionary<string, string>();
        public Dictionary<string, AttributeValue> ExpressionAttributeValues { get; set; } = new Dictionary<string, AttributeValue>();
    }

    /// <summary>
    /// Empty in this stub; the SDK's response carries Attributes, ConsumedCapacity and
    /// ItemCollectionMetrics.
    /// </summary>
    public class UpdateItemResponse : AmazonWebServiceResponse { }

    public class PutRequest
    {
        public Dictionary<string, AttributeValue> Item { get; set; } = new Dictionary<string, AttributeValue>();
    }

    public class WriteRequest
    {
        /// <summary>
        /// Only puts are modelled here; the SDK's WriteRequest also has a DeleteRequest.
        /// </summary>
        public PutRequest PutRequest { get; set; }
    }

    public class BatchWriteItemRequest : AmazonWebServiceRequest
    {
        public Dictionary<string, List<WriteRequest>> RequestItems { get; set; } = new Dictionary<string, List<WriteRequest>>();
    }

    public class BatchWriteItemResponse : AmazonWebServiceResponse
    {
        public Dictionary<string, List<WriteRequest>> UnprocessedItems { get; set; } = new Dictionary<string, List<WriteRequest>>();
    }
}
