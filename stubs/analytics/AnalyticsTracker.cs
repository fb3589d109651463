// Stand-in for the analytics.AnalyticsTracker SDK hook: no analytics here, nothing is sent.
namespace analytics
{
	public static class AnalyticsTracker
	{
		public static void DispatchPageView() {
		}
	}
}
