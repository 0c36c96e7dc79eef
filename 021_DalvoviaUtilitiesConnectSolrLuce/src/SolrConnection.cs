/*
 * Sends HTTP POST requests to a Solr server and returns the trimmed response text, or for queries
 * a ResultSet built from it. Each public method builds its request through CreateWebRequest, from
 * the URL that Settings generates for the catalog folder type plus a page path, with the Settings
 * timeout in seconds. Update and Select then write their body through SendRequestAndGetResponse,
 * while Admin and AdminAsync send none. Every public method runs the same retry loop of Retries +
 * 1 attempts. A missing response or a WebException is retried until the last attempt, where it is
 * rethrown as a Dalvovia exception; any other exception ends the loop at once as a
 * SystemFailureException.
 */
using Dalvovia.Utilities.Common.Exceptions;
using System;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using NotImplementedException = Dalvovia.Utilities.Common.Exceptions.NotImplementedException;
using System.IO;
using System.Text;
using System.Net.Security;
using System.Globalization;

namespace Dalvovia.Utilities.Connect.SolrLucene
{
    internal class SolrConnection
    {
        /// <summary>
        /// Path segments appended after the generated base URL and a slash, e.g. QueryPage gives
        /// .../select; AdminPage is followed by another slash and the admin page name.
        /// </summary>
        private const string QueryPage = "select";
        private const string UpdatePage = "update";
        private const string AdminPage = "admin";

        /// <summary>
        /// Post a xml message towards the Solr update endpoint.
        /// </summary>
        /// <param name="settings"></param>
        /// <param name="catalogStructureFolderType"></param>
        /// <param name="bytes"></param>
        /// <param name="action"></param>
        /// <returns></returns>
        /// <exception cref="ArgumentNullException"></exception>
        /// <exception cref="InvalidSolrConnectionException"></exception>
        /// <exception cref="BadSolrLuceneRequestException"></exception>
        /// <exception cref="SystemFailureException"></exception>
        public static string Update(Settings settings, CatalogStructureFolderType catalogStructureFolderType, byte[] bytes, string action)
        {
            // The loop runs Retries + 1 times: with Retries = 2 the attempts are i = 0, 1 and 2,
            // and only a failure at i = 2 reaches the caller.
            for (int i = 0; i <= settings.Retries; i++)
            {
                try
                {
                    string result = null;
                    // The xml bytes are posted unchanged as UTF-8 text/xml to the update page;
                    // action is not sent and only labels the error raised below.
                    WebResponse webResponse = SolrConnection.SendRequestAndGetResponse(SolrConnection.CreateWebRequest(settings, catalogStructureFolderType, UpdatePage), "text/xml; charset=utf-8", bytes);
                    // The true argument lets the reader pick the encoding from a byte order mark
                    // in the response before falling back to UTF-8.
                    using (StreamReader streamReader = new StreamReader(webResponse.GetResponseStream(), true))
                    {
                        result = streamReader.ReadToEnd().Trim();
                    }
                    return result;
                }
                catch (NoWebResponseException ex)
                {
                    // Before the last attempt the missing response is dropped and the loop tries
                    // again at once, with no delay between attempts.
                    if (i >= settings.Retries)
                    {
                        // Thrown from inside a catch clause, so the catch (Exception) below does
                        // not wrap it; it leaves the method unchanged.
                        throw new InvalidSolrConnectionException(settings.BaseUrl, ex.Message, settings.Retries.ToString(), settings.Timeout.ToString());
                    }
                    continue;
                }
                catch (WebException ex2)
                {
                    // Default error, built from the innermost exception's message, kept when the
                    // server sent no response or the response cannot be read as HTTP.
                    DalvoviaException ex3 = new InvalidSolrConnectionException(settings.BaseUrl, ex2.GetBaseException().Message, settings.Retries.ToString(), settings.Timeout.ToString());
                    // A response here means the server answered with an error status, so the error
                    // is replaced by one carrying its status code, description and URI.
                    if (ex2.Response != null)
                    {
                        try
                        {
                            // If the cast or a property read throws, the empty catch keeps the
                            // connection error built above.
                            HttpWebResponse httpWebResponse = (HttpWebResponse)ex2.Response;
                            ex3 = new BadSolrLuceneRequestException(action.ToUpper(), httpWebResponse.StatusDescription, httpWebResponse.StatusCode.ToString(), httpWebResponse.ResponseUri.ToString(), settings.Retries.ToString(), settings.Timeout.ToString());
                        }
                        catch
                        {
                        }
                        finally
                        {
                            // The error response is closed on every path, so its connection is
                            // released before the next attempt or the throw.
                            ex2.Response.Close();
                        }
                    }
                    if (i >= settings.Retries)
                    {
                        throw ex3;
                    }
                    continue;
                }
                catch (Exception ex4)
                {
                    // Not retried and only the message is kept; e.g. a null bytes array fails on
                    // bytes.Length in SendRequestAndGetResponse and ends up here.
                    throw new SystemFailureException(ex4.Message);
                }
            }
            // Reached only when Retries is negative, so the loop body never runs; otherwise every
            // attempt returns or throws.
            return string.Empty;
        }

        /// <summary>
        /// Posts the query parameters as a form body to the select page and builds a ResultSet from
        /// the trimmed response, with the same retry and error mapping as Update.
        /// </summary>
        public static ResultSet Select(Settings settings, CatalogStructureFolderType catalogStructureFolderType, string parameters)
        {
            for (int i = 0; i <= settings.Retries; i++)
            {
                try
                {
                    ResultSet resultSet = null;
                    // The parameters are sent as given, only converted to UTF-8 bytes; no escaping
                    // is added here.
                    byte[] bytes = Encoding.UTF8.GetBytes(parameters);
                    WebResponse webResponse = SolrConnection.SendRequestAndGetResponse(SolrConnection.CreateWebRequest(settings, catalogStructureFolderType, QueryPage), "application/x-www-form-urlencoded", bytes);
                    using (StreamReader streamReader = new StreamReader(webResponse.GetResponseStream(), true))
                    {
                        // An exception thrown while building the ResultSet falls through to catch
                        // (Exception) and is not retried.
                        resultSet = new ResultSet(streamReader.ReadToEnd().Trim());
                    }
                    return resultSet;
                }
                catch (NoWebResponseException ex)
                {
                    if (i >= settings.Retries)
                    {
                        throw new InvalidSolrConnectionException(settings.BaseUrl, ex.Message, settings.Retries.ToString(), settings.Timeout.ToString());
                    }
                    continue;
                }
                catch (WebException ex2)
                {
                    DalvoviaException ex3 = new InvalidSolrConnectionException(settings.BaseUrl, ex2.GetBaseException().Message, settings.Retries.ToString(), settings.Timeout.ToString());
                    if (ex2.Response != null)
                    {
                        try
                        {
                            HttpWebResponse httpWebResponse = (HttpWebResponse)ex2.Response;
                            // The label is fixed to SELECT, where Update uses the caller's action
                            // and the admin methods use the page name.
                            ex3 = new BadSolrLuceneRequestException("SELECT", httpWebResponse.StatusDescription, httpWebResponse.StatusCode.ToString(), httpWebResponse.ResponseUri.ToString(), settings.Retries.ToString(), settings.Timeout.ToString());
                        }
                        catch
                        {
                            // Don't do anything here, an exception will be thrown anyhow
                        }
                        finally
                        {
                            ex2.Response.Close();
                        }
                    }
                    if (i >= settings.Retries)
                    {
                        throw ex3;
                    }
                    continue;
                }
                catch (Exception ex4)
                {
                    throw new SystemFailureException(ex4.Message);
                }
            }
            // Reached only for a negative Retries, in which case the caller gets null rather than
            // an exception.
            return null;
        }

        /// <summary>
        /// Requests the page at .../admin/webPage and returns the trimmed body; unlike Update and
        /// Select it writes no body and sets no content type or length.
        /// </summary>
        public static string Admin(Settings settings, CatalogStructureFolderType catalogStructureFolderType, string webPage)
        {
            for (int i = 0; i <= settings.Retries; i++)
            {
                try
                {
                    // webPage is appended unescaped after admin/, so any path or query text it
                    // holds goes into the URL as is.
                    WebRequest webRequest = SolrConnection.CreateWebRequest(settings.GenerateUrl(catalogStructureFolderType) + "/" + AdminPage + "/" + webPage, settings.Timeout);
                    WebResponse response = webRequest.GetResponse();
                    // Mirrors the null check in SendRequestAndGetResponse, so a missing response
                    // takes the same retry path as in the other methods.
                    if (response == null)
                    {
                        throw new NoWebResponseException(webRequest.RequestUri.ToString());
                    }
                    string result;
                    using (StreamReader streamReader = new StreamReader(response.GetResponseStream(), true))
                    {
                        result = streamReader.ReadToEnd().Trim();
                    }
                    return result;
                }
                catch (NoWebResponseException ex)
                {
                    if (i >= settings.Retries)
                    {
                        throw new InvalidSolrConnectionException(settings.BaseUrl, ex.Message, settings.Retries.ToString(), settings.Timeout.ToString());
                    }
                    continue;
                }
                catch (WebException ex2)
                {
                    DalvoviaException ex3 = new InvalidSolrConnectionException(settings.BaseUrl, ex2.GetBaseException().Message, settings.Retries.ToString(), settings.Timeout.ToString());
                    if (ex2.Response != null)
                    {
                        try
                        {
                            HttpWebResponse httpWebResponse = (HttpWebResponse)ex2.Response;
                            // The upper-cased page name labels the failed request in the error.
                            ex3 = new BadSolrLuceneRequestException(webPage.ToUpper(), httpWebResponse.StatusDescription, httpWebResponse.StatusCode.ToString(), httpWebResponse.ResponseUri.ToString(), settings.Retries.ToString(), settings.Timeout.ToString());
                        }
                        catch
                        {
                            // Don't do anything here, an exception will be thrown anyhow
                        }
                        finally
                        {
                            ex2.Response.Close();
                        }
                    }
                    if (i >= settings.Retries)
                    {
                        throw ex3;
                    }
                    continue;
                }
                catch (Exception ex4)
                {
                    throw new SystemFailureException(ex4.Message);
                }
            }
            return null;
        }

        /// <summary>
        /// Asynchronous form of Admin: same URL, retry count and exception mapping, but it awaits
        /// the response and the body read, sets a JSON content type and formats numbers with the
        /// invariant culture.
        /// </summary>
        public static async Task<string> AdminAsync(Settings settings, CatalogStructureFolderType catalogStructureFolderType, string webPage)
        {
            for (int i = 0; i <= settings.Retries; i++)
            {
                try
                {
                    string overallAdminResponse;
                    var requestUrl = settings.GenerateUrl(catalogStructureFolderType) + "/" + AdminPage + "/" + webPage;
                    WebRequest webRequest = SolrConnection.CreateWebRequest(requestUrl, settings.Timeout);
                    webRequest.ContentType = "application/json";
                    // The null-coalescing throw turns a missing response into the retryable
                    // NoWebResponseException inside the try, as the explicit check does in Admin.
                    WebResponse webResponse = await webRequest.GetResponseAsync() 
                        ?? throw new NoWebResponseException(webRequest.RequestUri.ToString());

                    // A null response stream is handled the same way, so it is retried rather than
                    // failing in the StreamReader constructor.
                    using (StreamReader sr = new StreamReader(webResponse.GetResponseStream() ?? throw new NoWebResponseException(webRequest.RequestUri.ToString()), true))
                    {
                        overallAdminResponse = (await sr.ReadToEndAsync()).Trim();
                    }
                    return overallAdminResponse;
                }
                catch (NoWebResponseException exception)
                {
                    if (i >= settings.Retries)
                    {
                        throw new InvalidSolrConnectionException(settings.BaseUrl, exception.Message, settings.Retries.ToString(CultureInfo.InvariantCulture), settings.Timeout.ToString(CultureInfo.InvariantCulture));
                    }
                    continue;
                }
                catch (WebException exception)
                {
                    DalvoviaException dalvoviaException = new InvalidSolrConnectionException(settings.BaseUrl, exception.GetBaseException().Message, settings.Retries.ToString(CultureInfo.InvariantCulture), settings.Timeout.ToString(CultureInfo.InvariantCulture));
                    if (exception.Response != null)
                    {
                        try
                        {
                            HttpWebResponse webResponse = (HttpWebResponse)exception.Response;
                            dalvoviaException = new BadSolrLuceneRequestException(webPage.ToUpper(CultureInfo.InvariantCulture), webResponse.StatusDescription, webResponse.StatusCode.ToString(CultureInfo.InvariantCulture), webResponse.ResponseUri.ToString(), settings.Retries.ToString(CultureInfo.InvariantCulture), settings.Timeout.ToString(CultureInfo.InvariantCulture));
                        }
                        catch
                        {
                            // Don't do anything here, an exception will be thrown anyhow
                        }
                        finally
                        {
                            exception.Response.Close();
                        }
                    }
                    if (i >= settings.Retries)
                    {
                        throw dalvoviaException;
                    }
                    continue;
                }
                catch (Exception exception)
                {
                    throw new SystemFailureException(exception.Message);
                }
            }
            // Reached only for a negative Retries; the task then completes with null.
            return null;
        }

        /// <summary>
        /// For internal reuse only.
        /// </summary>
        private static WebRequest CreateWebRequest(Settings settings, CatalogStructureFolderType catalogStructureFolderType, string webpage)
        {
            // Builds the target as the generated base URL plus a slash and the page, e.g.
            // UpdatePage gives .../update.
            return CreateWebRequest(settings.GenerateUrl(catalogStructureFolderType) + "/" + webpage, settings.Timeout);
        }

        /// <summary>
        /// Timeout is in seconds and converted to milliseconds, e.g. 30 becomes 30000. Each request
        /// is a POST that uses the process's default credentials, goes without a proxy and asks for
        /// no cached answer.
        /// </summary>
        private static WebRequest CreateWebRequest(string requestUri, int timeOut)
        {
            WebRequest webRequest = WebRequest.Create(requestUri);
            webRequest.Timeout = timeOut * 1000;
            webRequest.Credentials = CredentialCache.DefaultCredentials;
            webRequest.Proxy = null;
            webRequest.Method = "POST";
            webRequest.Headers.Set("Cache-Control", "no-cache");
            webRequest.Headers.Set("Pragma", "no-cache");
            // Assigns the process-wide certificate callback on each call, replacing any callback
            // set elsewhere; it accepts a server certificate only when validation found no SSL
            // policy errors.
            ServicePointManager.ServerCertificateValidationCallback = delegate (object sender, X509Certificate certificate, System.Security.Cryptography.X509Certificates.X509Chain chain, SslPolicyErrors errors)
            {
                return errors == SslPolicyErrors.None;
            };
            return webRequest;
        }

        /// <summary>
        /// Writes the whole body and closes the request stream before asking for the response,
        /// since the request is not complete until that stream is closed.
        /// </summary>
        private static WebResponse SendRequestAndGetResponse(WebRequest webRequest, string contentType, byte[] bytes)
        {
            webRequest.ContentType = contentType;
            webRequest.ContentLength = bytes.Length;
            Stream requestStream = webRequest.GetRequestStream();
            requestStream.Write(bytes, 0, bytes.Length);
            requestStream.Close();
            WebResponse response = webRequest.GetResponse();
            // A null response becomes NoWebResponseException, which the callers' retry loops
            // handle apart from WebException.
            if (response == null)
            {
                throw new NoWebResponseException(webRequest.RequestUri.ToString());
            }
            return response;
        }
    }
}
