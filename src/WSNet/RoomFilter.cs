/*
 * Holds room-search criteria (custom properties, a player count and a room limit) and turns them
 * into a string-keyed query dictionary for a lobby listing request. Clone copies the property
 * entries into a new Hashtable, so a caller can change the copy's fields without touching the
 * original filter.
 */
using System.Collections;
using System.Collections.Generic;

namespace WSNet
{
	internal class RoomFilter {
		public RoomFilter(){
			this.CustomProps = new ExitGames.Client.Photon.Hashtable();
			this.MaxPlayers = 0;
			// With MaxPlayers at 0, MakeQuery leaves out "mplayers", so the default filter asks
			// only for a limit of 20 rooms.
			this.MaxRooms = 20;
		}
		public RoomFilter(ExitGames.Client.Photon.Hashtable customProps, int maxPlayers, int maxRooms){
			this.CustomProps = customProps;
			this.MaxPlayers = maxPlayers;
			this.MaxRooms = maxRooms;
		}

		public ExitGames.Client.Photon.Hashtable CustomProps { get; set; }
		public int MaxPlayers { get; set; }
		public int MaxRooms { get; set; }

		public RoomFilter Clone(){
			RoomFilter filter = new RoomFilter();
			if (this.CustomProps != null && this.CustomProps.Count > 0) {
				foreach (DictionaryEntry pair in this.CustomProps) {
					filter.CustomProps[pair.Key] = pair.Value;
				}
			}
			filter.MaxPlayers = this.MaxPlayers;
			filter.MaxRooms = this.MaxRooms;
			return filter;
		}

		/// <summary>
		/// Example: MaxRooms 30, MaxPlayers 0 and CustomProps {mode: 1} give {"limit": 30,
		/// "cprop_query": [["mode", "=", 1]]}.
		/// </summary>
		public Dictionary<string, object> MakeQuery(){
			Dictionary<string, object> query = new Dictionary<string, object>();
			query.Add("limit", this.MaxRooms);
			if (this.MaxPlayers > 0) {
				query.Add("mplayers", this.MaxPlayers);
			}
			if (this.CustomProps != null && this.CustomProps.Count > 0) {
				List<List<object>> cpropQuery = MakeCustomPropsQuery(this.CustomProps);
				query.Add("cprop_query", cpropQuery);
			}
			return query;
		}

		private static List<List<object>> MakeCustomPropsQuery(ExitGames.Client.Photon.Hashtable customProps){
			List<List<object>> ret = new List<List<object>>();
			foreach (DictionaryEntry pair in customProps){
				// Each property becomes a [key, "=", value] triple, so only equality conditions
				// are ever produced.
				ret.Add(new List<object>(){pair.Key, "=", pair.Value});
			}
			return ret;
		}

	}
}
