using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace Resto.Front.Api.CloverPlugin
{
	/// <summary>
	/// Clover ids of the payments taken, kept in a JSON file beside the plugin so that a refund finds its payment after a restart
	/// </summary>
	public static class Storage
	{
		private static readonly string path = Path.Combine(Path.GetDirectoryName(typeof(Storage).Assembly.Location), "CloverData.json");
		private static readonly object sync = new object();

		public static void AddData(CloverData data)
		{
			lock (sync)
			{
				var all = Load();
				all.Add(data);
				File.WriteAllText(path, JsonConvert.SerializeObject(all, Formatting.Indented));
			}
		}

		public static CloverData GetData(Guid orderId, Guid transactionId)
		{
			lock (sync)
			{
				return Load().FirstOrDefault(d => d.Id == orderId && d.Transaction == transactionId);
			}
		}

		private static List<CloverData> Load()
		{
			return File.Exists(path) ? JsonConvert.DeserializeObject<List<CloverData>>(File.ReadAllText(path)) : new List<CloverData>();
		}
	}
}
