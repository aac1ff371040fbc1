/*
 * Message handler that forwards each request, then turns any response with status 500 or higher
 * into an HttpRequestException instead of returning it.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Net.Http;
using System.Net;

internal sealed class StatusCheckingHandler : System.Net.Http.DelegatingHandler
{
	protected override async System.Threading.Tasks.Task<System.Net.Http.HttpResponseMessage> SendAsync(System.Net.Http.HttpRequestMessage request, System.Threading.CancellationToken cancellationToken)
	{
		System.Net.Http.HttpResponseMessage response = await base.SendAsync(request, cancellationToken);
		try
		{
			StatusCheckingHandler.EnsureNoServerError(response.StatusCode);
		}
		catch
		{
			// The response is not returned, so it is released here.
			response.Dispose();
			throw;
		}
		return response;
	}

	private static void EnsureNoServerError(System.Net.HttpStatusCode statusCode)
	{
		// Codes below 500, including 4xx client errors, pass through unchanged.
		if (statusCode < System.Net.HttpStatusCode.InternalServerError)
		{
			return;
		}
		// The status code is passed as the single format argument to a string fetched by id.
		string format = ResourceStrings.GetString(-1318640761);
		throw new System.Net.Http.HttpRequestException(string.Format(format, statusCode), null);
	}
}
