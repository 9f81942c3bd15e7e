// Stand-in for the SmartBeat crash-reporting SDK (SmartBeat.SmartBeat): keeps the user id and the extra
// data that a crash report would carry; nothing is sent anywhere.
using System.Collections.Generic;

namespace SmartBeat
{
	public static class SmartBeat
	{
		private static readonly Dictionary<string, string> extraData = new Dictionary<string, string>();

		private static string userId;

		public static void setUserId(string userId)
		{
			SmartBeat.userId = userId;
		}

		public static void addExtraData(string key, string value)
		{
			extraData[key] = value;
		}
	}
}
