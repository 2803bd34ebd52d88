/*
 * Collects the parameters of a report export. Report type and export format options are built from
 * the REPORT_TYPE and EXPORT_OPTION enums by SourceParameterService. The date range defaults to
 * the last two months. The Export command constructs an ExportReportService from the range and the
 * two selections. Both selections start at NONE until the user picks.
 */
using EW;
using static EW.Enums;
using EW_Server.Services;
using EW_Server.Services.SystemServices;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Model;
using System;
using System.Collections.ObjectModel;
using System.Linq;


namespace EW_Server.ViewModels.SystemViewModels
{
    public class ReportsViewModel: ViewModelBase
    {

        #region CTORS

        public ReportsViewModel()
        {
            // LoadServices must run before LoadModels, which calls sourceParameterService and
            // would throw while it is null.
            LoadCommands();
            LoadServices();

            LoadModels();
            
        }       
     

        #endregion
        #region COMMANDS

        #region Properties.. Commands
        public RelayCommand Export { get; private set; }

        #endregion

        #region Methods.. Commands

        private void LoadCommands()
        {
            Export = new RelayCommand(() => ExportReports());
           
        }

       
        #endregion

        #endregion
        #region PARAMETER MODELS
        /// <summary>
        /// Filled once during construction; these plain auto-properties raise no change
        /// notification if replaced later.
        /// </summary>
        public ObservableCollection<Option> ReportType { get; set; }
        public ObservableCollection<Option> ExportAs { get; set; }

        #endregion


        #region PROPERIES

        /// <summary>
        /// NONE until the view sets a choice, and ExportReports passes whatever value is current.
        /// </summary>
        private EW.Enums.REPORT_TYPE selectedReportType = EW.Enums.REPORT_TYPE.NONE;
        public EW.Enums.REPORT_TYPE SelectedReportType
        {
            get { return selectedReportType; }
            set
            {
                selectedReportType = value;
                RaisePropertyChanged(() => SelectedReportType);
            }
        }

        private EW.Enums.EXPORT_OPTION selectedExportAs = EW.Enums.EXPORT_OPTION.NONE;
        public EW.Enums.EXPORT_OPTION SelectedExportAs
        {
            get { return selectedExportAs; }
            set
            {
                selectedExportAs = value;
                RaisePropertyChanged(() => SelectedExportAs);
            }
        }
        private DateTime from;
        public DateTime From
        {
            get { return from; }
            set
            {

                from = value;
                RaisePropertyChanged(() => From);
            }
        }
        private DateTime to;
        public DateTime To
        {
            get { return to; }
            set
            {
                to = value;
                RaisePropertyChanged(() => To);
            }
        }
        #endregion

        #region SERVICES
        SourceParameterService sourceParameterService;

        #endregion

        private void LoadServices()
        {
            sourceParameterService = new SourceParameterService();
        }

        private void LoadModels()
        {


            // From is the same time of day two calendar months earlier; if that month is shorter,
            // AddMonths clamps the day to its last day, for example day 31 becomes 30. To is the
            // current moment.
            From = DateTime.Now.AddMonths(-2);
            To = DateTime.Now;
           

            ReportType = sourceParameterService.GetOptionParameters<REPORT_TYPE>();
            ExportAs = sourceParameterService.GetOptionParameters<EXPORT_OPTION>();
        }

        #region METHODS
        private void ExportReports()
        {

            // Only the constructor call is made: the range, report type and format go in, and the
            // instance is not kept.
            ExportReportService _exportReportService = new ExportReportService(this.From, this.To, this.SelectedReportType, SelectedExportAs);

        }
        #endregion


    }
}
