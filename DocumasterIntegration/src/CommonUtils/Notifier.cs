using log4net;

namespace CommonUtils
{
	public enum AlertType
	{
		Info,
		Error
	}

	/// <summary>
	/// Tells the user how a transfer went. Here the message goes to log4net at the level that
	/// matches its alert type, so it works without a desktop (and under Mono).
	/// </summary>
	public class Notifier
	{
		private readonly ILog _log = LogManager.GetLogger(typeof(Notifier));

		public void ShowInfo(string message, AlertType alertType)
		{
			if (alertType == AlertType.Error)
				_log.Error(message);
			else
				_log.Info(message);
		}
	}
}
