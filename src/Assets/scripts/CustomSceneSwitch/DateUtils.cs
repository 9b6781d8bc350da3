/*
 * Counts whole days since a fixed UTC start instant, offset by 3.
 */
using UnityEngine;
using System;

public class DateUtils {
	public static int GetDayNumber(){
		DateTime startDate = new DateTime(1970, 01, 01, 8, 0, 0, DateTimeKind.Utc);
		// The cast truncates, so a moment 10.5 days after the start gives 10 + 3 = 13.
		int date =(int)(DateTime.UtcNow - startDate).TotalDays + 3;	
		return date;
	}
}
