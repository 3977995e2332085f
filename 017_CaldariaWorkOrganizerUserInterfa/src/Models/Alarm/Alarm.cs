/*
 * Holds one alarm's data. The constructor copies its eight arguments into plain auto-properties,
 * which raise no change notifications even though the class derives from the view-model base.
 */
using Caldaria.WorkOrganizer.CommonLayout;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.UserInterface.Models.Interfaces;
using System;

namespace Caldaria.WorkOrganizer.UserInterface.Models.Alarm
{
    public class Alarm : BaseViewModel, IAlarm
    {

        public Alarm(long iD, string createdBy, string createdDate,  AlarmType alarmType, string alarmEventType ,Type affectedViewType, Type affectedCommandViewType, string description)
        {
            ID = iD;
            CreatedBy = createdBy;
            CreatedDate = createdDate;
            AlarmType = alarmType;
            AlarmEventType = alarmEventType;
            AffectedViewType = affectedViewType;
            // The affectedCommandViewType argument is stored under the name
            // AffectedCommandViewModelType.
            AffectedCommandViewModelType = affectedCommandViewType;
            Description = description;
        }

        /// <summary>
        /// The constructor does not set Index, so it stays 0 until assigned.
        /// </summary>
        public int Index { get; set; }
        public long ID { get; set; }
        public string CreatedDate { get; set; }
        public string CreatedBy { get; set; }
        public AlarmType AlarmType { get; set; }
        public string AlarmEventType { get; set; }
        public Type AffectedViewType { get; set; }
        public Type AffectedCommandViewModelType { get; set; }
        public string Description { get; set; }

    }
}
