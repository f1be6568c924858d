// Stand-in for the analytics plug-in (Analytics.Flurry): records the session it is asked to start.
// Not the plug-in.
using UnityEngine;

namespace Analytics
{
	public enum LogLevel { All }

	public interface IAnalytics
	{
		void SetLogLevel(LogLevel level);
		void StartSession(string iosApiKey, string androidApiKey);
	}

	public class Flurry : MonoBehaviour, IAnalytics
	{
		/// <summary>The stand-in's own: the log level, the key of the last session (the game runs on Android), the sessions started.</summary>
		public LogLevel logLevel;
		public string sessionKey;
		public int sessions;

		public void SetLogLevel(LogLevel level) { logLevel = level; }

		public void StartSession(string iosApiKey, string androidApiKey)
		{
			sessionKey = androidApiKey;
			sessions++;
		}
	}
}
