// Stand-in for the listener of rewarded ("incentivized") video ads: the game hands it the chest
// or calendar pop-up to reward. No ad is ever shown here, so the reward never arrives.
public static class IcentivizedAdListener {
	public static TwoChests targetChest;
	public static CalendarPopUp calendarPopUp;
}
