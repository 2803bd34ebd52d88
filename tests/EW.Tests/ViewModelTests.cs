/*
 * Tests the setup dialogs' view models without WPF by running their commands, or their message
 * handlers, the way the bound views would. They run against the real repositories and the shared
 * messenger and IoC container, so the class tracks every messenger recipient and every undo step
 * in two lists that Dispose works through. Tests that save the server info file or the app
 * settings record the stored values first and register a step that writes them back. A few view
 * models are created without their constructors and have one private handler invoked by
 * reflection.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reflection;
using System.Runtime.Serialization;
using DAL;
using DAL.SystemSettings;
using EW_Server.IOC;
using EW_Server.Messages;
using EW_Server.Messages.GPIOMessages;
using EW_Server.Messages.SystemMessages;
using EW_Server.ViewModels;
using EW_Server.ViewModels.GPIOViewModels;
using EW_Server.ViewModels.Notification;
using EW_Server.ViewModels.SystemViewModels;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Messaging;
using Model;
using Xunit;
using static EW.Enums;

namespace EW.Tests
{
    /// <summary>
    /// The dialogs' jobs that run without WPF (issue 9), through their view models' commands as the
    /// views bind them, against the program's own repositories and messages.
    /// </summary>
    public class ViewModelTests : IDisposable
    {
        /// <summary>
        /// Recipients to remove from the shared default messenger in Dispose, so their handlers do
        /// not run during later tests.
        /// </summary>
        private readonly List<object> registered = new List<object>();
        /// <summary>
        /// Undo steps that restore files a test has saved, run in Dispose after the recipients are
        /// unregistered.
        /// </summary>
        private readonly List<Action> cleanup = new List<Action>();

        public void Dispose()
        {
            foreach (object o in registered)
                Messenger.Default.Unregister(o);
            foreach (Action a in cleanup)
                a();
        }

        private T Vm<T>(T vm) { registered.Add(vm); return vm; }

        /// <summary>
        /// Returns a list that grows with every message of type T sent while the test runs; its
        /// recipient is a new object, unregistered in Dispose.
        /// </summary>
        private List<T> Receive<T>()
        {
            var received = new List<T>();
            var recipient = new object();
            registered.Add(recipient);
            Messenger.Default.Register<T>(recipient, m => received.Add(m), true);
            return received;
        }

        /// <summary>
        /// Twelve hex characters from a new GUID, so a value read back can only come from this
        /// test's save.
        /// </summary>
        private static string Unique() => "ew9-" + Guid.NewGuid().ToString("N").Substring(0, 12);

        /// <summary>Puts the server info file back as it was after a test that saves it.</summary>
        private void KeepServerInfo()
        {
            // Only an existing file is restored; if none existed before the test, the file the
            // test writes stays.
            IServerInfoRepository repository = new ServerInfoRepository();
            if (repository.ServerInfoFileExists())
            {
                ServerInfo before = repository.GetServerInfo();
                cleanup.Add(() => repository.SaveServerInfo(before));
            }
        }

        /// <summary>
        /// Registers the rack service only once and returns the shared instance, so all tests see
        /// the same one.
        /// </summary>
        private static IRackService Rack()
        {
            if (!SimpleIoc.Default.IsRegistered<IRackService>())
                SimpleIoc.Default.Register<IRackService, RackService>();
            return SimpleIoc.Default.GetInstance<IRackService>();
        }

        [Fact]
        public void ServerInfoSave_WritesTheFile_AndSendsTheUpdate()
        {
            KeepServerInfo();
            // The save needs a rack service registered; the returned instance is not used here.
            Rack();
            var updates = Receive<UpdateServerInfoMessage>();
            var vm = Vm(new SetupServerInfoViewModel());
            string company = Unique();
            vm.ServerInfo.CompanyName = company;

            vm.SaveCommand.Execute(null);

            // Assert.Single also checks that exactly one update message was sent.
            Assert.Equal(company, Assert.Single(updates).ServerInfo.CompanyName);
            Assert.Equal(company, new ServerInfoRepository().GetServerInfo().CompanyName);
        }

        [Fact]
        public void ServerInfoSave_ReachesTheRackService_WhoseServerInfoTheReportsRead()
        {
            KeepServerInfo();
            IRackService rack = Rack();
            rack.SetServerInfo(new ServerInfo());
            var vm = Vm(new SetupServerInfoViewModel());
            vm.ServerInfo.ServerName = Unique();

            vm.SaveCommand.Execute(null);

            Assert.Equal(vm.ServerInfo.ServerName, rack.GetServerInfo().ServerName);
        }

        [Fact]
        public void RemoteSetup_OffersTheRackServicesGPIODevices_OnceItGetsItsSource()
        {
            var devices = new ObservableCollection<GPIO> { new GPIO { Name = Unique() } };
            Rack().SetGPIODevices(devices);
            // The constructor opens a number-picker window service, which needs WPF; the handler
            // below is the one it registers for the message DialogService sends.
            var vm = (Setup_RemoteViewModel)FormatterServices.GetUninitializedObject(typeof(Setup_RemoteViewModel));

            // Invoked by reflection because the handler is private and the constructor, which
            // would register it, is skipped.
            typeof(Setup_RemoteViewModel).GetMethod("OnSourceReceived", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(vm, new object[] { new SetupWindowSelectedSourceMessage(new Source(0), 0, "Remote") });

            Assert.Same(devices, vm.GPIODevices);
        }

        [Fact]
        public void GPIOList_AddWithADeviceSelected_OpensTheSetupWithACopy()
        {
            var vm = Vm(new GPIOViewModel());
            GPIO listed = new GPIO { Name = Unique(), GPIOType = GPIO_TYPE.NEXGEN, Port = 52112 };
            // Read before the add so the test can check that the listed device keeps its ID while
            // the copy gets a new one.
            long id = listed.ID;
            vm.SelectedGPIODevices.Add(listed);
            var opened = Receive<OpenWindowDialogMessage>();

            // The selected device must be sent in the open-window message as a copy, so edits in
            // the setup window leave the listed device unchanged until saved.
            vm.AddCommand.Execute(null);

            GPIO sent = (GPIO)Assert.Single(opened).Obj;
            Assert.NotSame(listed, sent);
            Assert.NotEqual(id, sent.ID);
            Assert.Equal(id, listed.ID);
            Assert.Equal(new object[] { listed.Name, GPIO_TYPE.NEXGEN, 52112 }, new object[] { sent.Name, sent.GPIOType, sent.Port });
        }

        [Fact]
        public void AssignmentWindows_ShowTheDevicesNameAndLabels_WhenOpenedAfterTheViewBound()
        {
            Rack();
            // A config with no sources is set before the assignment view models are created.
            if (!SimpleIoc.Default.IsRegistered<IAppConfigService>()) SimpleIoc.Default.Register<IAppConfigService, AppConfigService>();
            SimpleIoc.Default.GetInstance<IAppConfigService>().SetAppConfig(new AppConfig { NumSources = 0 });
            GPIO card = new GPIO { Name = Unique(), GPIOType = GPIO_TYPE.NORROTEC };
            var commands = Vm(new RemoteCommandAssignmentsViewModel());
            var events = Vm(new RemoteEventAssignmentsViewModel());
            var raised = new List<string>();
            // Property change names are recorded to show the views would refresh, because the
            // messages arrive after the view has bound.
            commands.PropertyChanged += (s, e) => raised.Add(e.PropertyName);
            events.PropertyChanged += (s, e) => raised.Add(e.PropertyName);

            Messenger.Default.Send(new RemoteCommandAssignmentsWindowOpenedMessage(0, "", card, true));
            Messenger.Default.Send(new RemoteEventAssignmentsWindowOpenedMessage(0, "", card, true));

            Assert.Equal("Relay 1", commands.RemoteCommand_AvailableCommands[0]);
            Assert.Equal("Opto 1", events.RemoteEvent_AvailableEvents[0]);
            // One Subtitle change from each of the two view models.
            Assert.Equal(2, raised.FindAll(n => n == "Subtitle").Count);
            Assert.Contains("RemoteCommand_AvailableCommands", raised);
            Assert.Contains("RemoteEvent_AvailableEvents", raised);
        }

        [Fact]
        public void SerialNumber_IsSavedOnlyWhenBothEntriesMatch()
        {
            KeepServerInfo();
            IServerInfoRepository repository = new ServerInfoRepository();
            ServerInfo info = repository.GetServerInfo();
            // A known starting value, saved so the new view model reads it back as the string
            // "1111".
            info.SerialNumber = 1111;
            repository.SaveServerInfo(info);
            var vm = Vm(new UpdateLicenseSerialNumberViewModel());
            Assert.Equal("1111", vm.SerialNumber);

            vm.SerialNumber = "2222";
            vm.SerialNumberConfirm = "2223";
            Assert.False(vm.Save.CanExecute(null));
            // Executed despite CanExecute being false, to show the command itself declines to save
            // mismatched entries.
            vm.Save.Execute(null);
            Assert.Equal(1111, repository.GetServerInfo().SerialNumber);

            vm.SerialNumberConfirm = "2222";
            Assert.True(vm.Save.CanExecute(null));
            vm.Save.Execute(null);
            Assert.Equal(2222, repository.GetServerInfo().SerialNumber);
        }

        [Fact]
        public void AppSettings_PickedHourIsSaved_AndHandedToTheRack()
        {
            if (!SimpleIoc.Default.IsRegistered<IRackService>())
                SimpleIoc.Default.Register<IRackService, RackService>();
            IAppSettingsRepository repository = new AppSettingsRepository();
            AppSettings before = repository.OpenAppSettings();
            cleanup.Add(() => repository.SaveAppSettings(before));
            var vm = Vm(new AppSettingsViewModel());
            // One hour later, wrapping 23 to 0, so the value always differs from the stored one
            // and a save is visible.
            int hour = (before.SystemDaily_Hour + 1) % 24;

            // The number picker's apply message carries the chosen hour; the view model stores it
            // until Save runs.
            Messenger.Default.Send(new NumberPickerApplyMessage("AppSettingsRunTime", "Hour", hour));
            vm.Save.Execute(null);

            Assert.Equal(hour, repository.OpenAppSettings().SystemDaily_Hour);
            Assert.Equal(hour, SimpleIoc.Default.GetInstance<IRackService>().GetAppSettings().SystemDaily_Hour);
        }
    }
}
