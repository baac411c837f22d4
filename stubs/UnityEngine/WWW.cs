// Stand-in for the Unity engine's WWW and WWWForm: the form is posted over real HTTP. The request
// completes before the constructor returns, so a coroutine that yields it resumes on the next frame
// with the answer or the error.
using System;
using System.Collections.Generic;
using System.Net.Http;

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> m_Fields = new List<KeyValuePair<string, string>>();
        public WWWForm() { }
        public void AddField(string fieldName, string value) { m_Fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
    }

    public class WWW : CustomYieldInstruction
    {
        static readonly HttpClient s_Client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        readonly string m_Text = "", m_Error;

        public WWW(string url, WWWForm form)
        {
            try
            {
                HttpResponseMessage r = s_Client.PostAsync(url, new FormUrlEncodedContent(form.m_Fields)).GetAwaiter().GetResult();
                m_Text = r.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                if (!r.IsSuccessStatusCode) m_Error = (int)r.StatusCode + " " + r.ReasonPhrase;
            }
            catch (Exception e) { m_Error = e.InnerException != null ? e.InnerException.Message : e.Message; }
        }

        public string text { get { return m_Text; } }
        public string error { get { return m_Error; } }
        public override bool keepWaiting { get { return false; } }
    }
}

namespace UnityEngine.Networking
{
    // Account.cs imports this namespace and uses nothing from it.
    internal static class NamespaceAnchor { }
}
