/*
 * Converts between Unix-second timestamps and +9-hour DateTimeOffsets, formats dates and remaining
 * or elapsed durations, and keeps a server clock. Setting ServerTime stores a server timestamp
 * together with the realtime-since-startup at that moment. Now extends that pair by the time
 * elapsed since, and DiffTo, the duration formatters and HasChangedDate all read Now. Before the
 * first set, Now falls back to the device UTC clock.
 */
using System;
using UnityEngine;

public static class DateUtil
{
	static long? lastApiRequestServerTimestamp;
	static float? lastApiRequestTimeSinceStartup;
	public static long ServerTime
	{
		private get
		{
			if (lastApiRequestServerTimestamp.HasValue && lastApiRequestTimeSinceStartup.HasValue)
			{
				var elapsedTimeSinceLastRequestTime = UnityEngine.Time.realtimeSinceStartup - lastApiRequestTimeSinceStartup.Value;
				// The cast truncates elapsed seconds, so 2.9 s after setting 1000, Now reads 1002.
				return lastApiRequestServerTimestamp.Value + (long)elapsedTimeSinceLastRequestTime;
			}
			else
			{
				return ToUnixTimeStamp(DateTime.UtcNow);
			}
		}
		set
		{
			lastApiRequestServerTimestamp = value;
			// Both values are captured together so the getter can add the time elapsed since this
			// set.
			lastApiRequestTimeSinceStartup = Time.realtimeSinceStartup;
		}
	}


	public static long Now { get { return ServerTime; } }
	public static readonly long UnlimitedUnixTime = int.MaxValue;

	static readonly DateTimeOffset UnixEpoch = new DateTimeOffset(1970, 1, 1, 0, 0, 0, TimeSpan.Zero);
	static readonly TimeSpan JstOffset = TimeSpan.FromHours(9);

	static readonly string RemainingTimeStringTimeUp = "00:00";

	public static string ToStringWithPzFormat(DateTimeOffset dt)
	{
		return dt.ToString("yyyy/MM/dd HH:mm");
	}
	public static string ToStringWithPzFormat(long unixTime)
	{
		return ToStringWithPzFormat(ToDateTimeOffset(unixTime));
	}


	public static TimeSpan DiffTo(long unixTime)
	{
		return TimeSpan.FromSeconds(Now - unixTime);
	}

	public static DateTimeOffset ToDateTimeOffset(long unixTimeStamp)
	{
		// ToLocal shifts the result to the +9 offset, so 0 formats as 1970/01/01 09:00.
		return UnixEpoch.AddSeconds(unixTimeStamp).ToLocal();
	}

	public static long ToUnixTimeStamp(DateTimeOffset targetTime)
	{
		targetTime = targetTime.ToUniversalTime();
		// The cast drops fractional seconds.
		return (long)(targetTime - UnixEpoch).TotalSeconds;
	}

	public static string ToRemainingTimeFormat(long toUnixTime)
	{
		// The span is negated so a future target gives a positive span: a target of Now + 125
		// yields 02:05.
		var remainingTime = DiffTo(toUnixTime).Negate();
		if (remainingTime.TotalSeconds <= 0) return RemainingTimeStringTimeUp;
		if (remainingTime.TotalHours < 1) return string.Format("{0:00}:{1:00}", remainingTime.Minutes, remainingTime.Seconds);
		// A target of Now + 3725 s (1 h 2 m 5 s) passes Hours = 1 here. Days is used only from 24
		// hours on.
		if (remainingTime.TotalDays < 1) return Peldaria.Localizer.Translate(Jalvezo.Common.DictionaryKeys.Common.RemainingTime1Day, remainingTime.Hours);
		return Peldaria.Localizer.Translate(Jalvezo.Common.DictionaryKeys.Common.RemainingTimeNever, remainingTime.Days);
	}

	public static string ToElapsedTimeFormat(long fromUnixTime)
	{
		var elapsedTime = DiffTo(fromUnixTime);
		// A time under 60 s ago gives this text. So does any future time, because the span is then
		// negative.
		if (elapsedTime.TotalMinutes < 1) return Peldaria.Localizer.Translate(Jalvezo.Common.DictionaryKeys.Common.ElapsedTime1Min);
		if (elapsedTime.TotalHours < 1) return Peldaria.Localizer.Translate(Jalvezo.Common.DictionaryKeys.Common.ElapsedTime1Hour, elapsedTime.Minutes);
		if (elapsedTime.TotalDays < 1) return Peldaria.Localizer.Translate(Jalvezo.Common.DictionaryKeys.Common.ElapsedTime1Day, elapsedTime.Hours);
		return Peldaria.Localizer.Translate(Jalvezo.Common.DictionaryKeys.Common.ElapsedTimeNever, elapsedTime.Days);
	}

	public static DateTimeOffset ToLocal(this DateTimeOffset dateTime)
	{
		return dateTime.ToOffset(JstOffset);
	}

	public static bool HasChangedDate(long lastUnixTime)
	{
		if (lastUnixTime < 0)
		{
			return false;
		}
		// A last time of 23:59 and a now of 00:01 the next day, both at +9, are different dates,
		// so this returns true after only two minutes.
		if (Now > lastUnixTime)
		{
			// The calendar dates in the +9 hour offset are compared.
			var nowDay = ToDateTimeOffset(Now).Date;
			var oldDay = ToDateTimeOffset(lastUnixTime).Date;
			if (nowDay != oldDay)
			{
				return true;
			}
		}
		return false;
	}

	public static Peldaria.Weekday ToWeekday(DayOfWeek dayOfWeek)
	{
		switch (dayOfWeek)
		{
			case DayOfWeek.Sunday:
				return Peldaria.Weekday.sunday;
			case DayOfWeek.Monday:
				return Peldaria.Weekday.monday;
			case DayOfWeek.Tuesday:
				return Peldaria.Weekday.tuesday;
			case DayOfWeek.Wednesday:
				return Peldaria.Weekday.wednesday;
			case DayOfWeek.Thursday:
				return Peldaria.Weekday.thursday;
			case DayOfWeek.Friday:
				return Peldaria.Weekday.friday;
			case DayOfWeek.Saturday:
				return Peldaria.Weekday.saturday;
			// Values outside the seven defined days map to sunday.
			default:
				return Peldaria.Weekday.sunday;
		}
	}

	public static bool IsWeekend(DayOfWeek dayOfWeek)
	{
		return dayOfWeek == DayOfWeek.Sunday || dayOfWeek == DayOfWeek.Saturday;
	}
}
