// Stand-in for the AWS Mobile SDK for Unity (Amazon.CognitoIdentity): an identity pool that hands this device one identity id, kept like the SDK keeps it.
using System;
using Amazon.Runtime;
using UnityEngine;

namespace Amazon.CognitoIdentity
{
    public class AmazonCognitoIdentityResult<TResponse>
    {
        public AmazonCognitoIdentityResult(TResponse response, Exception exception, object state)
        { Response = response; Exception = exception; State = state; }
        public TResponse Response { get; }
        public Exception Exception { get; }
        public object State { get; }
    }

    public delegate void AmazonCognitoIdentityCallback<TResponse>(AmazonCognitoIdentityResult<TResponse> result);

    /// <summary>
    /// Unauthenticated Cognito credentials. The identity id the pool gives this device is cached in PlayerPrefs under
    /// "CognitoIdentity:{poolId}" (as the Unity SDK caches it on the device); the temporary credentials are cached in
    /// memory for an hour.
    /// </summary>
    public class CognitoAWSCredentials : AWSCredentials
    {
        readonly RegionEndpoint region;
        ImmutableCredentials credentials;
        DateTime credentialsExpire;

        public CognitoAWSCredentials(string identityPoolId, RegionEndpoint region)
        {
            if (string.IsNullOrEmpty(identityPoolId)) throw new ArgumentNullException(nameof(identityPoolId));
            IdentityPoolId = identityPoolId;
            this.region = region ?? throw new ArgumentNullException(nameof(region));
        }

        public string IdentityPoolId { get; }
        string CacheKey => "CognitoIdentity:" + IdentityPoolId;

        /// <summary>The identity id cached on the device for this pool, or null.</summary>
        public string GetCachedIdentityId()
        {
            var id = PlayerPrefs.GetString(CacheKey, string.Empty);
            return string.IsNullOrEmpty(id) ? null : id;
        }

        /// <summary>Forgets the identity and the credentials cached for this pool.</summary>
        public void Clear()
        {
            PlayerPrefs.DeleteKey(CacheKey);
            ClearCredentials();
        }

        /// <summary>Forgets only the temporary credentials; the identity id stays.</summary>
        public void ClearCredentials()
        {
            credentials = null;
            credentialsExpire = DateTime.MinValue;
        }

        string GetIdentityId()
        {
            var id = GetCachedIdentityId();
            if (id == null)
            {
                // The pool hands out a new identity: "<region>:<uuid>", as Cognito does.
                id = region.SystemName + ":" + Guid.NewGuid().ToString("D");
                PlayerPrefs.SetString(CacheKey, id);
                PlayerPrefs.Save();
            }
            return id;
        }

        public override ImmutableCredentials GetCredentials()
        {
            var err = ServiceCalls.NetworkError();
            if (err != null) throw err;
            GetIdentityId();
            if (credentials == null || DateTime.UtcNow >= credentialsExpire)
            {
                var rnd = new System.Random();
                string Key(int n, string chars) { var c = new char[n]; for (int i = 0; i < n; i++) c[i] = chars[rnd.Next(chars.Length)]; return new string(c); }
                credentials = new ImmutableCredentials("ASIA" + Key(16, "ABCDEFGHIJKLMNOPQRSTUVWXYZ234567"),
                    Key(40, "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789+/"),
                    Convert.ToBase64String(Guid.NewGuid().ToByteArray()));
                credentialsExpire = DateTime.UtcNow.AddHours(1);
            }
            return credentials;
        }

        public void GetIdentityIdAsync(AmazonCognitoIdentityCallback<string> callback, AsyncOptions options = null)
        {
            ServiceCalls.Answer(() =>
            {
                string id = null; Exception error = ServiceCalls.NetworkError();
                if (error == null) id = GetIdentityId();
                callback?.Invoke(new AmazonCognitoIdentityResult<string>(id, error, options?.State));
            });
        }

        public void GetCredentialsAsync(AmazonCognitoIdentityCallback<ImmutableCredentials> callback, AsyncOptions options = null)
        {
            ServiceCalls.Answer(() =>
            {
                ImmutableCredentials creds = null; Exception error = null;
                try { creds = GetCredentials(); } catch (Exception ex) { error = ex; }
                callback?.Invoke(new AmazonCognitoIdentityResult<ImmutableCredentials>(creds, error, options?.State));
            });
        }
    }
}
