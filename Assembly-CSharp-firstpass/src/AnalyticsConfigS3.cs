using System;

/// <summary>
/// Where the S3 provider sends its events, set in the inspector for development and production.
/// </summary>
[Serializable]
public class AnalyticsConfigS3
{
	public string s3Hostname;

	public string s3EventUrl;

	public string CyletraGameId;
}
