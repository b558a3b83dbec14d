/*
 * Sends the parameters as a URL-encoded form POST to the base URL plus path through one shared
 * HttpClient. UniRx then delivers the response text, or an error message, to the callbacks on the
 * main thread. A non-success status becomes an error that carries the status code and the body.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;
using UniRx;
using UnityEngine;

namespace Common.Managers
{
    /// <summary>
    /// Posts form requests to the game's server without blocking a thread. The callbacks run on the
    /// main thread.
    /// </summary>
    public static class SimpleRequestMaker
    {
        public class Result
        {
            public string text;
        }

        /// <summary>
        /// One client for all requests, bypassing any system proxy.
        /// </summary>
        static readonly HttpClient client = new HttpClient(new HttpClientHandler { UseProxy = false });

        public static void MakeRequest(string baseUrl, string path, Dictionary<string, object> parameters)
        {
            MakeRequest(baseUrl, path, parameters, result => { }, error => Debug.LogError(error));
        }

        /// <summary>
        /// Strings are sent as they are, other values as JSON (numbers and booleans as plain text).
        /// </summary>
        public static void MakeRequest(string baseUrl, string path, Dictionary<string, object> parameters, Action<Result> onSuccess, Action<string> onError)
        {
            // Plain concatenation, so baseUrl must end with a slash.
            string url = baseUrl + path;
            Dictionary<string, string> form = new Dictionary<string, string>();
            foreach (KeyValuePair<string, object> pair in parameters)
            {
                // For example, 3 becomes "3", true becomes "true", and the string "HomeDesign"
                // stays as it is, without JSON quotes.
                form[pair.Key] = pair.Value as string ?? JsonConvert.SerializeObject(pair.Value);
            }

            Post(url, form).ToObservable()
                .ObserveOnMainThread()
                .Subscribe(text => onSuccess(new Result { text = text }), e => onError(url + ": " + e.Message));
        }

        static async Task<string> Post(string url, Dictionary<string, string> form)
        {
            using (HttpResponseMessage response = await client.PostAsync(url, new FormUrlEncodedContent(form)))
            {
                string text = await response.Content.ReadAsStringAsync();
                if (!response.IsSuccessStatusCode)
                {
                    // Thrown inside the task, so the error callback gets the url, then the code
                    // (for example "404 ") and the body.
                    throw new HttpRequestException((int)response.StatusCode + " " + text);
                }
                return text;
            }
        }
    }
}
