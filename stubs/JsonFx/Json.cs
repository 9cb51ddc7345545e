// Stand-in for the JsonFx serializer: JsonReader and JsonWriter, handing on to Newtonsoft.Json
// (public fields and properties, as JsonFx writes them).
using System;
using Newtonsoft.Json;

namespace JsonFx.Json
{
	public static class JsonReader
	{
		public static T Deserialize<T>(string json) { return JsonConvert.DeserializeObject<T>(json); }
		public static object Deserialize(string json, Type type) { return JsonConvert.DeserializeObject(json, type); }
	}

	public static class JsonWriter
	{
		public static string Serialize(object value) { return JsonConvert.SerializeObject(value); }
	}
}
