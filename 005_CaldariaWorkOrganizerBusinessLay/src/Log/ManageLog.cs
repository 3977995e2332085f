using System;
using Caldaria.WorkOrganizer.BusinessLayout.Contracts;
using Caldaria.WorkOrganizer.BusinessLayout.Log.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout;

namespace Caldaria.WorkOrganizer.BusinessLayout.Log
{
	/// <summary>
	/// Writes every entry through the log4net client of the data layer.
	/// </summary>
	internal class ManageLog : BaseClass, IManageLog
	{
		private readonly ILog4net _log4net;

		public ManageLog(ILog4net log4net)
		{
			_log4net = log4net;
		}

		public void Info(string message, Exception exception = null)
		{
			_log4net.Info(message, exception);
		}

		public void Warning(string message, Exception exception = null)
		{
			_log4net.Warning(message, exception);
		}

		public void Error(string message, Exception exception = null)
		{
			_log4net.Error(message, exception);
		}

		public void Debug(string message, Exception exception = null)
		{
			_log4net.Debug(message, exception);
		}
	}
}
