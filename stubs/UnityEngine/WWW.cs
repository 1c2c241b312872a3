// Stand-in for Unity's WWW and WWWForm: a plain HTTP request on a background task. A coroutine
// that yields the WWW resumes once the answer (or the error) is there.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? string.Empty)); }
		public void AddField(string fieldName, int value) { AddField(fieldName, value.ToString()); }
	}

	public class WWW : IEnumerator
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		readonly Task task;

		public string text { get; private set; } = string.Empty;
		public string error { get; private set; }

		public WWW(string url, WWWForm form)
		{
			task = Run(url, form);
		}

		async Task Run(string url, WWWForm form)
		{
			try
			{
				HttpResponseMessage response = await client.PostAsync(url, new FormUrlEncodedContent(form.fields)).ConfigureAwait(false);
				text = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
				if (!response.IsSuccessStatusCode) error = ((int)response.StatusCode) + " " + response.ReasonPhrase;
			}
			catch (Exception e)
			{
				error = e.Message;
			}
		}

		object IEnumerator.Current { get { return null; } }
		bool IEnumerator.MoveNext() { return !task.IsCompleted; }
		void IEnumerator.Reset() { }
	}
}
