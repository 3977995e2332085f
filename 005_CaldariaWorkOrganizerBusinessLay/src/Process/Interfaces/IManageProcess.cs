namespace Caldaria.WorkOrganizer.BusinessLayout.Process.Interfaces
{
	using System.Diagnostics;
	using CommonLayout.Interfaces;

	/// <summary>
	/// IManageProcess
	/// </summary>
	public interface IManageProcess
	{
		/// <summary>
		/// SetConfiguration
		/// </summary>
		bool SetConfiguration(IProcessConfiguration manageProcessConfiguration);

		/// <summary>
		/// Start
		/// </summary>
		string Start();
		/// <summary>
		/// Start
		/// </summary>
		string Start(IProcessConfiguration manageProcessConfiguration);

		/// <summary>
		/// GetProcesses
		/// </summary>
		Process[] GetProcesses();
		/// <summary>
		/// GetProcessesByName
		/// </summary>
		Process[] GetProcessesByName(string name);

		/// <summary>
		/// ProcessStart
		/// </summary>
		bool ProcessStart(string path);
		/// <summary>
		/// GetProcess
		/// </summary>
		Process GetProcess();

		/// <summary>
		/// CreateFileIfNotExistAndAddContent
		/// </summary>
		bool CreateFileIfNotExistAndAddContent(string pathToFile, string content);

		/// <summary>
		/// CurrentRunningProcess
		/// </summary>
		Process CurrentRunningProcess { get; }
	}
}
