namespace Cross {
	using System;
	using System.Text.Json;

	/// <summary>
	/// Base of the objects read from a JSON reply: their public fields are the reply's keys.
	/// </summary>
	[Serializable]
	public class UtilityJsonObject {
		public override string ToString() {
			return JsonSerializer.Serialize(this, GetType(), new JsonSerializerOptions { IncludeFields = true });
		}
	}
}
