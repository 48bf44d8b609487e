/*
 * A JSON-over-HTTP client. It takes its HttpClient from HttpClientFactory for an address built
 * once in the constructor. GetAsync and PostAsync serialize the body through CreateHttpContent and
 * record the response status. An HttpRequestException becomes NextClientHttpException carrying
 * that status. GetResponseAsync picks up the TraceID header and deserializes the body. A cancelled
 * token makes these methods return null or simply return, rather than throw. Dispose releases the
 * client and removes the factory entry for the same address.
 */
using Newtonsoft.Json;
using Next.Shell.WebClient.Exceptions;
using Next.Shell.WebClient.Helpers;
using Next.Shell.WebClient.Types.Common;

using Next.Shell.WebClient.Types.NextCatalog.Authority;



using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Next.Shell.WebClient.Types.NextCatalog
{
  public sealed class NextClient : ClientBase
  {
    private HttpClient httpClient;
    private Uri address;

    public NextClient(string host, string subResourceUri, IWebProxy webProxy, bool isInfiniteTimeoutEnabled = false)
    {
      this.address = new Uri(new Uri(host), subResourceUri);
      // Dispose passes this same address to HttpClientFactory.TryRemove, so the field must not
      // change in between.
      this.httpClient = HttpClientFactory.Get(this.address, webProxy, isInfiniteTimeoutEnabled);
    }

    protected override void Dispose(bool disposing)
    {
      // The disposedValue guard makes a second Dispose do nothing, so the nulled fields are never
      // touched again.
      if (!this.disposedValue)
      {
        if (disposing)
        {
          this.httpClient.Dispose();
          this.httpClient = null;

          HttpClientFactory.TryRemove(this.address);
          this.address = null;
        }

        disposedValue = true;
      }
    }

    protected override HttpContent CreateHttpContent(object data, Encoding enc, string mediaType, CancellationToken token)
    {
      // Null content is harmless here, because each caller checks the token again right after this
      // call and returns before sending.
      if (token.IsCancellationRequested == true)
      {
        return null;
      }

      var json = JsonConvert.SerializeObject(data);

      return new StringContent(json, enc, mediaType);
    }

    protected override async Task<ClientResponse<T>> GetResponseAsync<T>(HttpResponseMessage response, CancellationToken token)
    {
      var clientResponse = new ClientResponse<T>();

      if (response.Headers.TryGetValues("TraceID", out var traceIds) == true)
      {
        clientResponse.TraceId = traceIds.FirstOrDefault();
      }

      if (token.IsCancellationRequested == true)
      {
        // Callers get null, not an exception, when cancellation is seen after the response has
        // arrived.
        return null;
      }

      var json = await response.Content.ReadAsStringAsync();
      clientResponse.Data = JsonConvert.DeserializeObject<T>(json);

      return clientResponse;
    }

    public override async Task<ClientResponse<T>> GetAsync<T>(string resourceUri, CancellationToken token)
    {
      if (token.IsCancellationRequested == true)
      {
        return null;
      }

      // This value remains the reported status only if the send itself throws HttpRequestException
      // before any response exists.
      var status = HttpStatusCode.SeeOther;

      try
      {
        var response = await this.httpClient.GetAsync(resourceUri, token);

        status = response.StatusCode;

        // A non-2xx status throws HttpRequestException, which the catch below wraps with the
        // status already captured. Cancellation exceptions are not caught and propagate as they
        // are.
        response.EnsureSuccessStatusCode();

        var result = await this.GetResponseAsync<T>(response, token);

        return result;
      }
      catch (HttpRequestException ex)
      {
        throw new NextClientHttpException($"GetAsync could not get {resourceUri}", status, ex);
      }
    }

    public override async Task<ClientResponse<T>> PostAsync<T>(string resourceUri, object data, CancellationToken token)
    {
      var content = this.CreateHttpContent(data, Encoding.UTF8, "application/json", token);

      if (token.IsCancellationRequested == true)
      {
        return null;
      }

      var status = HttpStatusCode.SeeOther;

      try
      {
        var response = await this.httpClient.PostAsync(resourceUri, content, token);

        status = response.StatusCode;

        response.EnsureSuccessStatusCode();

        var result = await this.GetResponseAsync<T>(response, token);

        return result;
      }
      catch (HttpRequestException ex)
      {
        throw new NextClientHttpException($"Generic PostAsync could not get {resourceUri}", status, ex);
      }
    }

    /// <summary>
    /// The response body is ignored; only a success status matters.
    /// </summary>
    public override async Task PostAsync(string resourceUri, object data, CancellationToken token)
    {
      var content = this.CreateHttpContent(data, Encoding.UTF8, "application/json", token);

      if (token.IsCancellationRequested == true)
      {
        return;
      }

      var status = HttpStatusCode.SeeOther;

      try
      {
        var response = await this.httpClient.PostAsync(resourceUri, content, token);

        status = response.StatusCode;

        response.EnsureSuccessStatusCode();
      }
      catch (HttpRequestException ex)
      {
        throw new NextClientHttpException($"PostAsync could not get {resourceUri}", status, ex);
      }
    }




    public override void SetDefaultRequestHeaders(dynamic head)
    {
      // The language header is always refreshed, so a null head still updates Accept-Language
      // while keeping any earlier Authorization. A head's language (the catalogue's) replaces
      // the shell's.
      this.SetDefaultRequestHeaders();
      // Head members are bound at runtime, so a head lacking Language, Schema or Token throws when
      // that member is read.
      if (head == null) return;
      // A blank head language is skipped by SetAcceptLanguage, which leaves the shell language set
      // just above.
      this.SetAcceptLanguage((string)head.Language);
      this.httpClient.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue((string)head.Schema, (string)head.Token);

    }
    public override void SetDefaultRequestHeaders()
    {
      // The numeric language id from settings is mapped to a header tag by the shell's
      // LanguageManager.
      var languageId = Shell.Common.Settings.Data.SettingsManager.Instance.Settings.LanguageId;
      this.SetAcceptLanguage(Shell.Common.Translations.LanguageManager.Instance.GetLanguageMapping(languageId));
    }

    private void SetAcceptLanguage(string mappedLanguage)
    {
      // A blank mapping leaves the current header untouched instead of clearing it.
      if (string.IsNullOrWhiteSpace(mappedLanguage) == true) return;

      var headers = this.httpClient.DefaultRequestHeaders;
      // Clearing first keeps exactly one Accept-Language value. Lowercasing uses invariant rules,
      // so "DE-de" becomes "de-de".
      headers.AcceptLanguage.Clear();
      headers.AcceptLanguage.Add(new System.Net.Http.Headers.StringWithQualityHeaderValue(mappedLanguage.ToLowerInvariant()));
    }



  }
}
