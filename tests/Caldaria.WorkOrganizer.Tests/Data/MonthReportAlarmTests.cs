using System;
using System.Linq;
using Caldaria.WorkOrganizer.BusinessLayout.Contracts;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.Tests.BusinessLayout;
using Xunit;

namespace Caldaria.WorkOrganizer.Tests.Data
{
    /// <summary>
    /// The alarm that WorktimeVM sends when it unlocks another user's month report, through the
    /// program's alarm manager, read back from the database.
    /// </summary>
    public class MonthReportAlarmTests
    {
        [Fact]
        public void TheMonthReportAlarmKeepsItsOwnTypeThroughTheDatabase()
        {
            using (var start = new ProgramStart())
            {
                long leaderID = start.AddUser("leader");
                long workerID = start.AddUser("worker");
                var applicationAgent = new TestDouble<IApplicationAgent>().Answer("get_CurrentUserID", arguments => (long?)leaderID);
                // ManageAlarm is internal to the program and is made as the container makes it.
                var program = typeof(WorkOrganizer.UserInterface.Common.HelperAutostart).Assembly;
                var manageAlarm = (IManageAlarm)Activator.CreateInstance(program.GetType("Caldaria.WorkOrganizer.UserInterface.Common.Alarm.ManageAlarm", true),
                    start.ManageDatabase, applicationAgent.Object, start.ManageDatabase);
                User worker = start.ManageDatabase.GetUser(workerID);

                Assert.True(manageAlarm.SendAlarmToUser(worker, worker, AlarmEventType.MonthReportUnlocked, program.GetType("Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelMain.WorktimeUC", true),
                    program.GetType("Caldaria.WorkOrganizer.UserInterface.ViewModels.CommandPanels.CommandPanelMain.CommandPanelMainVM", true), "Month 3 was unlocked", AlarmType.Both));

                using (IDatabaseClient client = start.NewClient())
                {
                    Alarm alarm = client.GetAlarmsAsync(true).Result.Single();
                    Assert.Equal(AlarmType.Both, alarm.AlarmType);
                    // AlarmVM opens an idea as an IT message.
                    Assert.NotEqual(AlarmType.Idea, alarm.AlarmType);
                    Assert.Equal(AlarmEventType.MonthReportUnlocked, alarm.AlarmEventType);
                }
            }
        }
    }
}
