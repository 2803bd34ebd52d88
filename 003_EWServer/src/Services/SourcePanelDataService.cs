/*
 * Builds the view models for source panels and meter panels from parallel collections that share
 * one index per source. GetSourcePanels adds a panel for each existing source and, in Dual Mono
 * Mode, a second panel for the right-hand source directly after it. GetMeterPanels makes exactly
 * one panel per source, holding both sides. Dual mono is detected by comparing the mode label that
 * SourceParameterService.GetModeNameByID returns.
 */
using System.Collections.ObjectModel;
using Model;

namespace EW_Server.Services
{
    public class SourcePanelDataService
    {
        public SourcePanelDataService()
        {          
        }

        public ObservableCollection<SourcePanel> GetSourcePanels(ObservableCollection<Source> _sources, ObservableCollection<Source> _sources_R, 
            ObservableCollection<Soundcard> _soundcards, ObservableCollection<Recorder> _recorders, 
            ObservableCollection<Meter> _meters, ObservableCollection<Fader> _faders, ObservableCollection<RecordButtonParam> _recordButtonParams,
            ObservableCollection<RecordButtonParam> _recordButtonParams_Right)
        {   
            ObservableCollection<SourcePanel> _sourcePanels = new ObservableCollection<SourcePanel>();
            SourceParameterService sourceParameterService = new SourceParameterService();
            
            // Output positions need not match source positions. For example, with three sources
            // where source 1 is dual mono with an existing right source and source 2 doesn't
            // exist, the panels are source 0, source 1 and source 1 right.
            for(int i = 0; i < _sources.Count; i++)
            {
                SourcePanel _sourcePanel = new SourcePanel();
                // Every collection is read at index i, so each must hold at least as many items as
                // _sources.
                if (_sources[i].SourceExists)
                {
                   
                    _sourcePanel.Source = _sources[i];
                    _sourcePanel.Soundcard = _soundcards[i];
                    _sourcePanel.Recorder = _recorders[i];
                    _sourcePanel.Meter = _meters[i];
                    _sourcePanel.Fader = _faders[i];
                    _sourcePanel.RecordButtonParam = _recordButtonParams[i];
                    // The source's fader lock is kept only in Dual Mono Mode; any other mode,
                    // including an unknown ModeSelector that maps to Standard Mode, forces it off.
                    if (sourceParameterService.GetModeNameByID(_sources[i].ModeSelector) == "Dual Mono Mode")
                        _sourcePanel.FaderLock = _sources[i].FaderLock;
                    else
                        _sourcePanel.FaderLock = false;
                    // Every panel gets the same fader range: the volume scalar, 0 to 1.
                    _sourcePanel.FaderMaximum = 1;
                    _sourcePanel.FaderMinimum = 0;
                    _sourcePanels.Add(_sourcePanel);

                    if (sourceParameterService.GetModeNameByID(_sources[i].ModeSelector) == "Dual Mono Mode" && _sources_R.Count > (i ))
                    {
                        SourcePanel _sourcePanel_R = new SourcePanel();
                        if (_sources_R[i].SourceExists)
                        {
                            _sourcePanel_R.Source = _sources_R[i];
                            // The right panel shares the left panel's soundcard, recorder, meter
                            // and fader objects; only the source and the record button parameters
                            // differ, and its fader lock is always off.
                            _sourcePanel_R.Soundcard = _soundcards[i];
                            _sourcePanel_R.Recorder = _recorders[i];
                            _sourcePanel_R.Meter = _meters[i];
                            _sourcePanel_R.Fader = _faders[i];
                            _sourcePanel_R.RecordButtonParam = _recordButtonParams_Right[i];
                            _sourcePanel_R.FaderLock = false;
                            _sourcePanels.Add(_sourcePanel_R);
                        }
                    }
                }
            }
            return _sourcePanels;
        }

        public ObservableCollection<MeterPanel> GetMeterPanels(ObservableCollection<Source> _sources, ObservableCollection<Source> _sources_R,
            ObservableCollection<Meter> _meters, ObservableCollection<RecordButtonParam> _recordButtonParams,
            ObservableCollection<RecordButtonParam> _recordButtonParams_Right, int numSources)
        {
            ObservableCollection<MeterPanel> _meterPanels = new ObservableCollection<MeterPanel>();

            // The loop runs to numSources rather than to the collection counts, and _sources_R is
            // indexed without a check, so all five collections need numSources items. Sources that
            // don't exist still get a panel here.
            for (int i = 0; i < numSources; i++)
            {
                MeterPanel _meterPanel = new MeterPanel
                {
                    Source = _sources[i],
                    Source_R = _sources_R[i],
                    Meter = _meters[i],
                    RecordButtonParam = _recordButtonParams[i],
                    RecordButtonParam_Right = _recordButtonParams_Right[i]
                };
                _meterPanels.Add(_meterPanel);
            }
            return _meterPanels;
        }

        
    }
}
