/*
 * Builds the level meters and volume faders of one source's rack panel in code, and turns its
 * record and fader events into messenger messages. When the template is applied, the SourcePanel
 * in DataContext sets which channels get a meter and a fader through its dual mono mode: left
 * only, right only, or both. Each generated control is bound either to the panel's meter and fader
 * data or to the element named SourcePanelControl. A record click is either queued as a remote
 * delay item or sent at once as a record state message. A fader move is first mirrored into the
 * partner fader and then sent as a level change message.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media.Animation;
using UserControlsLib;
using UserControlsLib.Args;
using CustomControlsLib;
using System.Windows.Controls.Primitives;
using Model;
using static EW.Enums;
using EW_Server.UserControls.WindowScrollViewerUserControl;
using GalaSoft.MvvmLight.Messaging;
using EW_Server.Messages;
using EW_Server.Messages.RecordMessages;
using EW_Server.Converters.RackPanelConverters;

namespace EW_Server
{
    /// <summary>
    /// Interaction logic for RackPanelView.xaml
    /// </summary>
    public partial class RackPanelView : UserControl
    {
        #region Variables

        /// <summary>
        /// Each event builds a new message and stores it here before sending, so only the latest
        /// message is kept.
        /// </summary>
        RecordStateChangedMessage recordStateChangedMessage;
        FaderLevelChangedMessage faderLevelChangedMessage;

        /// <summary>
        /// Both faders start as instances that are not shown. This gives the sync in
        /// Fader_ValueChanged a target even when the mode leaves one side uncreated. InsertFaders
        /// replaces the faders it shows.
        /// </summary>
        Fader_Vertical rightFader = new Fader_Vertical();
        Fader_Vertical leftFader = new Fader_Vertical();
        
        #endregion

        #region Constructors

        public RackPanelView()
        {
            InitializeComponent();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Runs when the template is applied. The DataContext must already be a SourcePanel,
        /// because both insert methods read its Source.DualMonoMode.
        /// </summary>
        public override void OnApplyTemplate()
        {
            InsertMeters();
            InsertFaders();
        }

        private void InsertMeters()
        {
            // Initialize Handle for Meters
            SourcePanel Panel = this.DataContext as SourcePanel;
            // Left-only mode gets one meter bound to Meter.Left. A binding without ElementName
            // resolves against the SourcePanel in DataContext.
            if (Panel.Source.DualMonoMode == DUAL_MONO_MODE.DUAL_MONO_LEFT)
            {
                VU_Vert MeterControlLeft = new VU_Vert();
                Binding valueProperty_MeterControlLeft = new Binding()
                {
                    Path = new PropertyPath("Meter.Left"),
                };
                MeterControlLeft.SetBinding(VU_Vert.EW_ValueProperty, valueProperty_MeterControlLeft);
                MeterLeft.Children.Add(MeterControlLeft);
            }
            else if (Panel.Source.DualMonoMode == DUAL_MONO_MODE.DUAL_MONO_RIGHT)
            {
                VU_Vert MeterControlRight = new VU_Vert();
                Binding valueProperty_MeterControlRight = new Binding()
                {
                    Path = new PropertyPath("Meter.Right"),
                };
                MeterControlRight.SetBinding(VU_Vert.EW_ValueProperty, valueProperty_MeterControlRight);
                // Right-only mode still uses the left slot, in the same way InsertFaders places
                // its single fader.
                MeterLeft.Children.Add(MeterControlRight);
            }
            else
            {
                // Any other mode shows both channels, each meter in its own slot.
                VU_Vert MeterControlLeft = new VU_Vert();
                Binding valueProperty_MeterControlLeft = new Binding()
                {
                    Path = new PropertyPath("Meter.Left")                  
                };
                MeterControlLeft.SetBinding(VU_Vert.EW_ValueProperty, valueProperty_MeterControlLeft);
                MeterLeft.Children.Add(MeterControlLeft);

                VU_Vert MeterControlRight = new VU_Vert();
                Binding valueProperty_MeterControlRight = new Binding()
                {
                    Path = new PropertyPath("Meter.Right"),
                };
                MeterControlRight.SetBinding(VU_Vert.EW_ValueProperty, valueProperty_MeterControlRight);
                MeterRight.Children.Add(MeterControlRight);
            }
        }
        
        
        private void InsertFaders()
        {
            SourcePanel Panel = this.DataContext as SourcePanel;

            // One set of Binding objects is built here and applied to both faders. The bindings
            // that name SourcePanelControl read that element's Tag or DataContext; the rest read
            // the SourcePanel.
            RackPanelFaderTagConverter tagToIGLOTagConverter = new RackPanelFaderTagConverter();
            Binding tagProperty = new Binding()
            {
                Path = new PropertyPath("Tag"),
                ElementName = "SourcePanelControl",
                Converter = tagToIGLOTagConverter
            };
            
            Binding faderLeftChannelProperty = new Binding()
            {
                Path = new PropertyPath("DataContext.FaderChannel_Left"),
                ElementName = "SourcePanelControl"
            };
            Binding faderRightChannelProperty = new Binding()
            {
                Path = new PropertyPath("DataContext.FaderChannel_Right"),
                ElementName = "SourcePanelControl"
            };
            Binding faderLargeChangeProperty = new Binding()
            {
                Path = new PropertyPath("Fader.LargeChange"),
            };
            Binding faderMaxProperty = new Binding()
            {
                Path = new PropertyPath("DataContext.FaderMaximum"),
                ElementName = "SourcePanelControl"
            };
            Binding faderMinProperty = new Binding()
            {
                Path = new PropertyPath("DataContext.FaderMinimum"),
                ElementName = "SourcePanelControl"
            };
            // TwoWay, so moving a fader writes back into the matching Volume_Line_In entry: index
            // 0 for the left fader and index 1 for the right.
            Binding faderLeftValueProperty = new Binding()
            {
                Path = new PropertyPath("Fader.Volume_Line_In[0]"),
                Mode = BindingMode.TwoWay,
            };
            Binding faderRightValueProperty = new Binding()
            {
                Path = new PropertyPath("Fader.Volume_Line_In[1]"),
                Mode = BindingMode.TwoWay,
            };

            // The left fader is created in every mode except right-only, and the right fader in
            // every mode except left-only. Any other mode creates both.
            if(Panel.Source.DualMonoMode != DUAL_MONO_MODE.DUAL_MONO_RIGHT)
            {
                // Starts with a zero volume handle.
                leftFader = new Fader_Vertical()
                {
                    EW_hVolume = IntPtr.Zero
                };
                leftFader.SetBinding(Fader_Vertical.EW_TagProperty, tagProperty);
                leftFader.SetBinding(Fader_Vertical.EW_FaderLargeChangeProperty, faderLargeChangeProperty);
                leftFader.SetBinding(Fader_Vertical.EW_FaderMaxProperty, faderMaxProperty);
                leftFader.SetBinding(Fader_Vertical.EW_FaderMinProperty, faderMinProperty);
                leftFader.SetBinding(Fader_Vertical.EW_ValueProperty, faderLeftValueProperty);
                leftFader.SetBinding(Fader_Vertical.EW_ChannelProperty, faderLeftChannelProperty);
                // Both faders share one handler, which tells them apart by the channel the event
                // reports.
                leftFader.ValueChanged += Fader_ValueChanged;
                Fader_NAudio_Left.Children.Add(leftFader);
            }

            if (Panel.Source.DualMonoMode != DUAL_MONO_MODE.DUAL_MONO_LEFT)
            {
                // The channel binding set below replaces this local channel value of 1.
                rightFader = new Fader_Vertical()
                {
                    EW_Channel = 1,
                    EW_hVolume = IntPtr.Zero
                };
                rightFader.SetBinding(Fader_Vertical.EW_TagProperty, tagProperty);
                rightFader.SetBinding(Fader_Vertical.EW_FaderLargeChangeProperty, faderLargeChangeProperty);
                rightFader.SetBinding(Fader_Vertical.EW_FaderMaxProperty, faderMaxProperty);
                rightFader.SetBinding(Fader_Vertical.EW_FaderMinProperty, faderMinProperty);
                rightFader.SetBinding(Fader_Vertical.EW_ValueProperty, faderRightValueProperty);
                rightFader.SetBinding(Fader_Vertical.EW_ChannelProperty, faderRightChannelProperty);
                rightFader.ValueChanged += Fader_ValueChanged;

                // CH2 places its only fader in the left slot; any other mode shows it in the right
                // slot, next to the left fader.
                if (Panel.Source.DualMonoMode == DUAL_MONO_MODE.DUAL_MONO_RIGHT)
                    Fader_NAudio_Left.Children.Add(rightFader);
                else
                    Fader_NAudio_Right.Children.Add(rightFader);
            }

        }

        private void RecordButton_Click(object sender, RecordRoutedEventArgs e)
        {

            // A State of true maps to START and false to STOP.
            RECORD_ACTION buttonTag = RECORD_ACTION.STOP;

            if (e.State)
                buttonTag = RECORD_ACTION.START;

            // Only a remote record whose delay flag is set for the requested direction is queued.
            // For example, a remote start with RemoteDelay_Start false falls through to the
            // immediate message below.
            if (e.Record_Type == RECORD_TYPE.Remote && ((e.State && e.RemoteDelay_Start) || (!e.State && e.RemoteDelay_Stop)))
            {
                // The item is stamped with the current time and uses the panel's tag as its
                // source.
                ScheduleItem scheduleItem = new ScheduleItem
                {
                    RecordType = RECORD_TYPE.Remote,
                    ScheduledTime = DateTime.Now,
                    SourceID = e.Tag
                };
                if (e.State)
                    scheduleItem.ScheduleAction = RECORD_ACTION.START;
                else
                    scheduleItem.ScheduleAction = RECORD_ACTION.STOP;

                AddToRemoteDelayQueueMessage doAddToQueueMessage = new AddToRemoteDelayQueueMessage(scheduleItem);

                Messenger.Default.Send(doAddToQueueMessage);
            }
            else
            {
                // Every case that is not delayed, local or remote, sends the state change right
                // away.
                recordStateChangedMessage = new RecordStateChangedMessage(e.Tag, e.Record_Type, e.DualMonoMode, e.ChannelMode, buttonTag, false);
                Messenger.Default.Send<RecordStateChangedMessage>(recordStateChangedMessage);
            }

        }

        /// <summary>
        /// An event on channel 100 copies its value to the right fader, and one on channel 101
        /// copies it to the left. For example, a value of 0.75 on channel 100 sets
        /// rightFader.EW_Value to 0.75f. Any other channel skips the sync. In every case the level
        /// change is then sent with the event's tag, volume control, channel and value.
        /// </summary>
        private void Fader_ValueChanged(object sender, FaderRoutedEventArgs e)
        {
            //Sync the Faders so that when one is moved the other is also moved.
            if (e.Channel == 100)
                rightFader.EW_Value = (float)e.Value;
            else if (e.Channel == 101)
                leftFader.EW_Value = (float)e.Value;
            
            faderLevelChangedMessage = 
                new Messages.FaderLevelChangedMessage(e.Tag, e.VolumeControl, e.Channel, e.Value);
            Messenger.Default.Send<Messages.FaderLevelChangedMessage>(faderLevelChangedMessage);
        }
        #endregion

    }

}
