using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Text.Json;
using sytaRex.Application;

namespace sytaRex.Infrastructure.Licensing;

public interface ILicensingTransport
{
    /// <summary>
    /// Sends one request to the licence server. Failures come back as a response, never as an
    /// exception, except for the caller's own cancellation.
    /// </summary>
    Task<LicensingHttpResponse<T>> SendAsync<T>(HttpMethod method, string path, object? body,
        string? sessionToken, DeviceIdentity? device, CancellationToken cancellationToken);
}

/// <summary>
/// Success is any 2xx status. Transient marks an answer worth retrying later (no connection, a
/// timeout, 408, 429 or 5xx), which the client treats as offline. Code names the outcome when the
/// body names none; an unreadable body gives "response_invalid".
/// </summary>
public sealed record LicensingHttpResponse<T>(int StatusCode, T? Value, bool Transient, string Code)
{
    public bool Success => StatusCode is >= 200 and <= 299;
}

/// <summary>
/// JSON over HTTP to the configured server. Paths are rooted at the server's address; the session
/// token goes as a bearer token and the device as two headers. Redirects are not followed.
/// </summary>
public sealed class HttpLicensingTransport : ILicensingTransport, IDisposable
{
    private const int MaxResponseBytes = 1024 * 1024;
    private static readonly JsonSerializerOptions Json = new(JsonSerializerDefaults.Web);
    private readonly HttpClient _http;

    public HttpLicensingTransport(Uri? server)
    {
        ArgumentNullException.ThrowIfNull(server);
        _http = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false, UseCookies = false })
        {
            BaseAddress = server,
            Timeout = TimeSpan.FromSeconds(30)
        };
    }

    public async Task<LicensingHttpResponse<T>> SendAsync<T>(HttpMethod method, string path, object? body,
        string? sessionToken, DeviceIdentity? device, CancellationToken cancellationToken)
    {
        using var request = new HttpRequestMessage(method, path);
        if (body is not null)
            request.Content = JsonContent.Create(body, body.GetType(), options: Json);
        if (sessionToken is not null)
            request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", sessionToken);
        if (device is not null)
        {
            request.Headers.Add("X-Icc-Fingerprint", device.Fingerprint);
            request.Headers.Add("X-Icc-Installation", device.InstallationId);
        }
        try
        {
            using var response = await _http.SendAsync(request, HttpCompletionOption.ResponseHeadersRead, cancellationToken)
                .ConfigureAwait(false);
            var status = (int)response.StatusCode;
            var transient = status is 408 or 429 or >= 500;
            T? value = default;
            try
            {
                await using var stream = await response.Content.ReadAsStreamAsync(cancellationToken).ConfigureAwait(false);
                using var buffer = new MemoryStream();
                var chunk = new byte[8192];
                int read;
                while ((read = await stream.ReadAsync(chunk, cancellationToken).ConfigureAwait(false)) > 0)
                {
                    if (buffer.Length + read > MaxResponseBytes)
                        return new(status, default, transient, "response_invalid");
                    buffer.Write(chunk, 0, read);
                }
                if (buffer.Length > 0)
                    value = JsonSerializer.Deserialize<T>(buffer.ToArray(), Json);
            }
            catch (JsonException)
            {
                return new(status, default, transient, "response_invalid");
            }
            var code = transient ? "server_unavailable"
                : status is < 200 or > 299 ? "server_rejected"
                : value is null ? "response_invalid" : "ok";
            return new(status, value, transient, code);
        }
        catch (Exception ex) when (ex is HttpRequestException or IOException)
        {
            return new(0, default, true, "connection_unavailable");
        }
        catch (OperationCanceledException) when (!cancellationToken.IsCancellationRequested)
        {
            return new(0, default, true, "connection_timeout");
        }
    }

    public void Dispose() => _http.Dispose();
}
