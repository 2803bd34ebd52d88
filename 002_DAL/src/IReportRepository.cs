/*
 * Declares appending event report items and reading or deleting them, either between two DateTimes
 * or all of them, for one REPORT_TYPE; appending returns a bool.
 */
using System;
using System.Collections.Generic;
using Model;
using static EW.Enums;

namespace DAL
{
    public interface IReportRepository
    {
        bool AppendReportItems(List<EventReportItem> ReportItem);
        List<EventReportItem> GetReportItems(DateTime From, DateTime To, REPORT_TYPE ReportType);
        List<EventReportItem> GetAllReportItems(REPORT_TYPE ReportType);
        void DeleteReportItems(DateTime From, DateTime To, REPORT_TYPE ReportType);
        void DeleteAllReportItems(REPORT_TYPE ReportType);
    }
}
