using System;
using System.Globalization;
using System.Reflection;
using System.Threading;
using System.Windows.Threading;
using MILATOR.Response.Wordpad.Device;
using MILATOR.Wordvote.Logic;
using MILATOR.Wordvote.Logic.Registers;
using MILATOR.Wordvote.Toolbox;
using MILATOR.Wordvote.View;

namespace MILATOR.Wordvote.Application
{
    /// <summary>
    /// Starts the program and holds its single instances.
    /// </summary>
    internal static class WordvoteApp
    {
        private static WordvoteGame activeGame;
        private static readonly object interfaceLock = new object();

        public static WordvoteFactory TheFactory { get; set; }
        public static Register TheRegister { get; set; }
        public static WordpadDeviceManager TheDeviceManager { get; set; }
        public static PowerPointManager ThePowerPointManager { get; set; }
        public static WordvoteApplication TheApplication { get; set; }
        public static WindowManager TheWindowManager { get; set; }
        public static string ApplicationVersion { get; set; }

        public static System.Windows.ResourceDictionary TheResourceDictionary
        {
            get { return System.Windows.Application.Current.Resources; }
        }

        /// <summary>
        /// Stops the game that was running, starts the new one and builds its handset interface on
        /// a background thread, because the build may wait out the 15 second gap between
        /// initialisations. Builds run one at a time.
        /// </summary>
        public static WordvoteGame ActiveGame
        {
            get { return activeGame; }
            set
            {
                if (activeGame != null)
                {
                    activeGame.Stop(false);
                }
                activeGame = value;
                value.Start();

                var thread = new Thread(() => BuildInterface(value));
                thread.IsBackground = true;
                thread.Start();
            }
        }

        private static void BuildInterface(WordvoteGame game)
        {
            lock (interfaceLock)
            {
                // A build that waited behind a later switch is skipped, so the last game set wins.
                if (game == activeGame)
                {
                    // An error on this thread would end the program: it is reported as one on the
                    // main thread is.
                    try
                    {
                        TheFactory.BuildInterfaces(game);
                    }
                    catch (Exception e)
                    {
                        ServiceManager.QueryErrorReport(e.ToString());
                    }
                }
            }
            // The Small window shows its "starting" text until the vote game's interface is built.
            if (game == TheFactory.TheGame && TheWindowManager != null)
            {
                EnableSmallPanel();
            }
        }

        private static void EnableSmallPanel()
        {
            SmallWindow small = TheWindowManager.Small;
            small.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(small.EnablePanel));
        }

        [STAThread]
        public static void Main()
        {
            int localeId = SettingsManager.LocaleId;
            if (localeId == 0)
            {
                localeId = 2057; // 'English (United Kingdom)'
            }
            Thread.CurrentThread.CurrentUICulture = CultureInfo.GetCultureInfo(localeId);

            ThreadManager.MainDispatcher = Dispatcher.CurrentDispatcher;
            var application = new System.Windows.Application();
            application.DispatcherUnhandledException += OnDispatcherUnhandledException;
            AppDomain.CurrentDomain.UnhandledException += OnUnhandledException;

            var resources = new System.Windows.ResourceDictionary();
            resources.Add("DataGridHeaderComboBox", new System.Windows.Style(typeof(System.Windows.Controls.ComboBox)));
            application.Resources = resources;

            ApplicationVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();

            TheFactory = new WordvoteFactory();
            TheRegister = new Register();
            TheDeviceManager = new WordpadDeviceManager();
            ThePowerPointManager = new PowerPointManager();
            TheApplication = new WordvoteApplication();
            TheWindowManager = new WindowManager();

            TheDeviceManager.AttachDeviceStatusListener(TheFactory);
            ThePowerPointManager.AttachPowerPointListener(TheWindowManager);
            // The first look for the base station, once the factory and the windows listen for
            // its status, as when it is plugged in later.
            TheDeviceManager.OnWmDeviceChangeInserted(null, null);

            // The handsets are powered off while no vote runs.
            ActiveGame = TheFactory.NullGame;

            application.Run();

            // The base station's threads would keep the process alive.
            TheDeviceManager.Device.Dispose();
        }

        private static void OnDispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            ServiceManager.QueryErrorReport(e.Exception.ToString());
            e.Handled = true;
        }

        private static void OnUnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            try
            {
                ServiceManager.QueryTerminatingErrorReport(e.ExceptionObject.ToString());
            }
            catch (ErrorReportException)
            {
            }
        }
    }
}
