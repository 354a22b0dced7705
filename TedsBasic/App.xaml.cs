/*
 * Hooks a handler for unhandled exceptions at startup that prints the exception message, shows it
 * in a message box, and logs whether the runtime is terminating.
 */
using System.Windows;

namespace TedsBasic
{
    using System;

    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            // Registered before base.OnStartup, so the handler is already in place for exceptions
            // raised on any thread of the domain.
            AppDomain.CurrentDomain.UnhandledException += MyHandler;
            base.OnStartup(e);
        }

        /// <summary>Global exception handler.</summary>
        private static void MyHandler(object sender, UnhandledExceptionEventArgs args)
        {
            var e = (Exception)args.ExceptionObject;
            Console.WriteLine("MyHandler caught : " + e.Message);
            MessageBox.Show(e.Message);
            Console.WriteLine("Runtime terminating: {0}", args.IsTerminating);
        }
    }
}
