using System;
using Caldaria.WorkOrganizer.BusinessLayout.Configuration.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.Contracts;
using Caldaria.WorkOrganizer.BusinessLayout.Log.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout;
using Caldaria.WorkOrganizer.CommonLayout.Helpers;

namespace Caldaria.WorkOrganizer.BusinessLayout.Log
{
	/// <summary>
	/// Writes every entry through the log4net client of the data layer.
	/// </summary>
	internal class ManageLog : BaseClass, IManageLog
	{
		private readonly ILog4net _log4net;

		/// <summary>
		/// The log4net client writes into the database that the configuration names, as
		/// ManageDatabase opens it.
		/// </summary>
		public ManageLog(Func<string, ILog4net> log4netFactory, IManageConfiguration manageConfiguration)
		{
			_log4net = log4netFactory(StringOperationHelper.DecryptPathToDatabase(manageConfiguration.PathToDatabase, new int[] { 135748, 1748, 28448, 138578, 1444874, 955785 }));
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
