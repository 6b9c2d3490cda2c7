/*
 * Maps rows of DynamoDB table cc_constants: ConstantName key, ConstantValue stored as Value.
 */
using Amazon.DynamoDBv2.DataModel;
using UnityEngine;

[DynamoDBTable("cc_constants")]
public class CCConstantsData
{
    [DynamoDBHashKey]
    public string ConstantName;

    [DynamoDBProperty("ConstantValue")]
    public string Value;
}
