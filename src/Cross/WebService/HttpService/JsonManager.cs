namespace Cross.WebService.HttpService {
	using UnityEngine;

	using System;
	using System.Collections;
	using System.Text.Json;

	public static class JsonManager {
		/// <summary>
		/// A form POST to url of the key, value pairs; Start sends it.
		/// </summary>
		public static JsonOperation Create(string url, Action<JsonOperation> success, Action<JsonOperation> failure, Action<JsonOperation> @finally, params string[] keyThenValue) {
			return new JsonOperation(url, success, failure, @finally, keyThenValue);
		}
	}


	public class JsonOperation {
		private static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

		private readonly string url;
		private readonly Action<JsonOperation> success;
		private readonly Action<JsonOperation> failure;
		private readonly Action<JsonOperation> @finally;
		private readonly string[] keyThenValue;

		public JsonOperation(string url, Action<JsonOperation> success, Action<JsonOperation> failure, Action<JsonOperation> @finally, string[] keyThenValue) {
			this.url					= url;
			this.success			= success;
			this.failure			= failure;
			this.@finally			= @finally;
			this.keyThenValue	= keyThenValue;
		}

		/// <summary>
		/// The reply's text; null until a reply without an error is in.
		/// </summary>
		public string Text {
			get;
			private set;
		}

		public string Error {
			get;
			private set;
		}

		/// <summary>
		/// Sends the request from a coroutine, so the callbacks run on the main loop: success or
		/// failure, then finally.
		/// </summary>
		public void Start() {
			Utility.Runner.StartCoroutine(Send());
		}

		private IEnumerator Send() {
			var form = new WWWForm();
			for (int i = 0; i + 1 < keyThenValue.Length; i += 2) {
				form.AddField(keyThenValue[i], keyThenValue[i + 1]);
			}

			var www = new WWW(url, form);
			while (!www.isDone) {
				yield return null;
			}

			if (string.IsNullOrEmpty(www.error)) {
				Text = www.text;
				if (null != success) {
					success(this);
				}
			}
			else {
				Error = www.error;
				Debug.Log(url + ": " + www.error);
				if (null != failure) {
					failure(this);
				}
			}

			if (null != @finally) {
				@finally(this);
			}
		}

		/// <summary>
		/// The reply read into T's public fields; null when there is no reply or it doesn't parse.
		/// </summary>
		public T GetJson<T>() where T : class {
			if (string.IsNullOrEmpty(Text)) {
				return null;
			}

			try {
				return JsonSerializer.Deserialize<T>(Text, options);
			}
			catch (JsonException) {
				return null;
			}
		}
	}
}
