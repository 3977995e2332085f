/*
 * Passes each call unchanged to the IProcess given at construction and returns that client's
 * result, so starting, finding and configuring processes all happen in the client. Nothing here
 * keeps process state of its own.
 */
namespace Caldaria.WorkOrganizer.BusinessLayout.Process
{
	using System.Diagnostics;
	using CommonLayout;
	using CommonLayout.Interfaces;
	using Contracts;
	using Interfaces;

	/// <summary>
	/// Starts and finds processes through the process client of the data layer.
	/// </summary>
	internal class ManageProcess : BaseClass, IManageProcess
	{
		/// <summary>
		/// Read by every member. The constructor stores it without a check, so each call depends on
		/// the client it was given.
		/// </summary>
		private readonly IProcess _process;

		public ManageProcess(IProcess process)
		{
			_process = process;
		}

		public bool SetConfiguration(IProcessConfiguration manageProcessConfiguration)
		{
			return _process.SetConfiguration(manageProcessConfiguration);
		}

		public string Start()
		{
			return _process.Start();
		}

		public string Start(IProcessConfiguration manageProcessConfiguration)
		{
			return _process.Start(manageProcessConfiguration);
		}

		public Process[] GetProcesses()
		{
			return _process.GetProcesses();
		}

		public Process[] GetProcessesByName(string name)
		{
			return _process.GetProcessesByName(name);
		}

		public bool ProcessStart(string path)
		{
			return _process.ProcessStart(path);
		}

		public Process GetProcess()
		{
			return _process.GetProcess();
		}

		public bool CreateFileIfNotExistAndAddContent(string pathToFile, string content)
		{
			return _process.CreateFileIfNotExistAndAddContent(pathToFile, content);
		}

		/// <summary>
		/// Evaluated on each access, so it gives the client's value at that moment rather than a
		/// copy taken earlier.
		/// </summary>
		public Process CurrentRunningProcess => _process.CurrentRunningProcess;
	}
}
