// Stand-in for the shared part of the Prime31 plugins (namespace Prime31): the error the plugins
// report and the helper that logs a result object.
using Newtonsoft.Json;
using UnityEngine;

namespace Prime31
{
	/// <summary>An error reported by a plugin.</summary>
	public class P31Error
	{
		public P31Error(string message)
		{
			this.message = message;
		}

		public string message { get; private set; }

		public override string ToString()
		{
			return message;
		}
	}

	public static class Utils
	{
		/// <summary>Logs the object as indented JSON ("null" for null).</summary>
		public static void logObject(object obj)
		{
			JsonSerializerSettings settings = new JsonSerializerSettings();
			settings.ReferenceLoopHandling = ReferenceLoopHandling.Ignore;
			Debug.Log(JsonConvert.SerializeObject(obj, Formatting.Indented, settings));
		}
	}
}
