/*
 * Caches integer constants from the master connection in a static dictionary built on first
 * lookup; GetValues resolves each key through GetValue in order.
 */
using System.Collections.Generic;
using Peldaria;
using UnityEngine;

public class ConstantManager
{
	private static Dictionary<string, int> table;


	public static void Initialize ()
	{
		table = new Dictionary<string, int>();
		using (var constant_master = new ConstantMasterConnection()) {
			var array = constant_master.GetAll();
			foreach (var x in array) {
				// Add throws on a repeated constant_key, so keys must be unique in the master
				// data.
				table.Add(x.constant_key,x.constant_value);
			}
		}
	}

	public static int GetValue (string key)
	{
		if (table == null)
			Initialize();
		int outval;
		if(!table.TryGetValue(key, out outval)){
			//do nothing
		}
		// Unknown keys return 0, the value TryGetValue leaves in outval on a miss.
		return outval;
	}
	public static int[] GetValues (string[] keys)
	{
		if (table == null)
			Initialize();
		int[] returnVal = new int[keys.Length];
		for(int i =0;i < keys.Length;i ++){
			returnVal[i] = GetValue(keys[i]);
		}
		return returnVal;
	}
}
