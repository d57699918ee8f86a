// Stand-in for the analytics client: each page view or event becomes a hit (a query string)
// handed to an IGALogger; nothing is sent and nothing is printed.
using System;

public interface IGALogger
{
	void log(string data);
	void logStartRequest(string url);
	void logSuccessfulRequest(string url);
	void logFailedRequest(string url, string error);
}

public static class Google
{
	public static readonly Tracker analytics = new Tracker();

	public class Tracker
	{
		public IGALogger logger = new GAEmptyLogger();

		public void logPageView(string page, string title)
		{
			Send("type=pageview&page=" + Escape(page) + "&title=" + Escape(title));
		}

		public void logEvent(string page, string category, string action)
		{
			Send("type=event&page=" + Escape(page) + "&category=" + Escape(category) + "&action=" + Escape(action));
		}

		public void logEvent(string page, string category, string action, string label, int value)
		{
			Send("type=event&page=" + Escape(page) + "&category=" + Escape(category) + "&action=" + Escape(action)
				+ "&label=" + Escape(label) + "&value=" + value);
		}

		void Send(string hit)
		{
			if (logger == null)
			{
				return;
			}
			logger.logStartRequest(hit);
			logger.logSuccessfulRequest(hit);
		}

		static string Escape(string s)
		{
			return Uri.EscapeDataString(s ?? string.Empty);
		}
	}
}
