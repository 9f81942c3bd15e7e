/// <summary>
/// Columns of the push service's installation record that the native plugin updates.
/// </summary>
public enum ParseColumn
{
	deviceId,
	isPushNotificationEnabled,
}

public static class ParseColumnText
{
	/// <summary>
	/// The record's column name: the member's own name.
	/// </summary>
	public static string ColumnName(ParseColumn column)
	{
		return column.ToString();
	}
}
