/*
 * Reads constant rows by key, either one key with an equality condition or several keys at once in
 * one IN condition.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Peldaria;

/// <summary>
/// 定数マスターデータのコネクション
/// </summary>
public class ConstantMasterConnection:MasterConnection<ConstantMaster>
{
    public ConstantMaster GetByConstantKey(string key)
    {
        return Load(string.Concat("constant_key", " = ", "\"", (key ?? string.Empty).Replace("\"", "\"\""), "\"")).FirstOrDefault(master => true); 
    }

    /// <summary>
    /// 複数のキーをまとめて取得する
    /// </summary>
    /// <param name="keys">Keys.</param>
    public IEnumerable<ConstantMaster> GetByConstantKeys(string[] keys)
    {
        // Each key is null-coalesced to empty, has its double quotes doubled and is wrapped in
        // double quotes, so keys A and B give ("A","B") after IN.
        string keyStr = string.Join(",", Array.ConvertAll(keys, key => "\"" + (key ?? string.Empty).Replace("\"", "\"\"") + "\""));
        return Load(string.Concat("constant_key", " IN ", "(" +keyStr + ")"));
    }
}
